/*
 * Implemented by objects that report progress as an integer.
 */
using System;

namespace Devart.SytaTor.DataImport
{
	internal interface ISupportsProgress
	{
		int Progress { get;}
	}
}
