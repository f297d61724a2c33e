using Microsoft.Win32;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Access import options.
	/// </summary>
	public class AccessImportOptions : DbImportOptions
	{
		#region Public Properties

		/// <summary>
		/// Specifies the file to import from.
		/// </summary>
		[Persistent]
		public string FileName
		{
			// Stored as given; CheckOptionsValidity in this class does not check it for emptiness.
			get { return this.fileName; }
			set { this.fileName = value; }
		}

		/// <summary>
		/// Contain access database password.
		/// </summary>
		[Persistent]
		public string Password
        {
            // Marked Persistent, so whatever is saved for this option group includes this value as
            // given.
            get { return this.password; }
            set { this.password = value; }
        }

		#endregion

		#region Private Fields

		private string fileName;
		private string password;

		#endregion
	}
}
