/*
 * Kinds of values stored in cells or settings during export.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel
{
	internal enum ValueTypes
	{
		UInt16,
		Bool,
		Double
	}
}
