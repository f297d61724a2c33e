/*
 * Read access to a workbook's shared strings and their two counts.
 */
using System.Collections.Generic;

namespace Devart.SytaTor.DataImport
{
	internal interface ISharedStringsTable
	{
		uint WorkbookStringCount { get;}
		uint SstStringCount { get;}
        Dictionary<int,string> Strings { get; }
	}
}
