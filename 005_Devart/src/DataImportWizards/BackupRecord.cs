using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type Backup.
	/// </summary>
	internal class BackupRecord : BiffValue
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BackupRecord"/> class.
		/// </summary>
		public BackupRecord() : base(ValueTypes.Bool)
		{
			// The constructor pins the record type, so a record built this way always serializes
			// as BACKUP whatever the caller does next.
			Type = RecordTypes.BACKUP;
			// The default is 0, which ToString reports as not creating a backup. Any value other
			// than 1 also reads as unset, because IsSet compares with exactly 1.
			ValueBool = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackupRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public BackupRecord(BiffRecord record) : base( record ) 
		{
		}  

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
			sbuilder.AppendLine("[Backup]");

			// IsSet is true only for the value 1, so a stored 2 or more is described the same way
			// as 0.
			if (!ValueBool)
			{
				sbuilder.AppendLine("Value = 0: Not create backup");
			}
			else
			{
				sbuilder.AppendLine("Value = 1: Create backup");
			}

			return base.ToString() + sbuilder.ToString();
		}
	}
}
