/*
 * A data reader for debug query results that adds a bool-returning Fill method.
 */
using System.Data;

namespace Devart.SytaTor.Debugger
{
	public interface IDebugQueryResultsReader: IDataReader
	{
		bool Fill();
	}
}
