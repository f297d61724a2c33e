/*
 * An Exception subclass that only passes its message to the base constructor.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel
{
	public class SheetSizeException : Exception       
	{
		public SheetSizeException(string message)
            : base(message)
		{ }
	}
}
