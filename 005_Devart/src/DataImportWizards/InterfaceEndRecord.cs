using System;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Marks the end of the interface header records.
	/// </summary>
	internal class InterfaceEndRecord : BiffRecord
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the InterfaceEndRecord class.
		/// </summary>
		public InterfaceEndRecord()
		{
			// This marker carries no body of its own beyond the base record.
			Type = RecordTypes.INTERFACEEND;
		}

		/// <summary>
		/// Initializes a new instance of the InterfaceEndRecord class.
		/// </summary>
		/// <param name="record">Source record.</param>
		internal InterfaceEndRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors
	}
}
