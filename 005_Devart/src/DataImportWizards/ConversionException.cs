using System;

namespace DataImportWizards
{
	/// <summary>
	/// A value that can't be converted to the form a file format stores (a date out of the OLE date range ...); the
	/// export reports it for the row and column and goes on with the next row.
	/// </summary>
	public class ConversionException : Exception
	{
		public ConversionException()
		{
		}

		public ConversionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
