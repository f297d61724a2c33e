/*
 * Fills the SummaryInformation OLE property set written into the Excel file. SetupExcelDefaults
 * uses the base AddProperty under one section id to add the code page, author, last author,
 * creation and last-save times and a security value. GetPropertyName maps numeric ids back to enum
 * names.
 */
using System;
using System.Text;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// The Initializing class for SummaryInformation OLE property set in excel file (see http://support.microsoft.com/kb/839268 for details)
    /// </summary>
    internal class SummaryInformation : OlePropertySet
    {
        /// <summary>
        /// Section id passed with every property this class adds.
        /// </summary>
        private static readonly Guid _SUMMARY_INFORMATION_SID = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");

		/// <summary>
		/// Each member value is the property id stored in the file, so renumbering would change
		/// what the file contains.
		/// </summary>
		enum SummaryInformationId
		{
			GKPIDSI_CODEPAGE    			= 1,    // Codepage
			GKPIDSI_TITLE      				= 2,    // Title
			GKPIDSI_SUBJECT       			= 3,	// Subject
			GKPIDSI_AUTHOR					= 4,    // Author
			GKPIDSI_KEYWORDS       			= 5,    // Keywords
			GKPIDSI_COMMENTS				= 6,    // Comments
			GKPIDSI_TEMPLATE       			= 7,    // Template
			GKPIDSI_LASTAUTHOR				= 8,    // Last saved by
			GKPIDSI_REVNUMBER				= 9,    // Revision Number
			GKPIDSI_EDITTIME				= 10,   // Total Editing Time
			GKPIDSI_LASTPRINTED				= 11,   // Last Printed
			GKPIDSI_CREATE_DTM				= 12,   // Creation Date/Time
			GKPIDSI_LASTSAVE_DTM			= 13,   // Last Save
			GKPIDSI_PAGECOUNT				= 14,   // Page Count
			GKPIDSI_WORDCOUNT				= 15,   // Word Count
			GKPIDSI_CHARCOUNT				= 16,   // Character Count
			GKPIDSI_THUMBNAIL				= 17,   // Thumbnail
			GKPIDSI_APPNAME					= 18,   // Creating Application
			GKPIDSI_DOC_SECURITY			= 19,   // Security
		}

        public SummaryInformation()
        {
        }

		/// <summary>
		/// Sets defalult properties for SummaryInformation for Excel
		/// </summary>
		public void SetupExcelDefaults()
		{
			// The code page is stored as a 2-byte VT_I2 value taken from the system default
			// encoding.
			this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_CODEPAGE, PropertyType.VT_I2, (short) Encoding.Default.CodePage);

			// When the "Autotest" feature is available, both author fields get the literal
			// "UserName" and both timestamps get one fixed parsed value, so the written properties
			// do not depend on the machine, the user or the clock.
			if (ServiceManager.Features.IsAvailable("Autotest"))
			{
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_AUTHOR, PropertyType.VT_LPSTR, "UserName");
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_CREATE_DTM, PropertyType.VT_FILETIME, DateTime.Parse("2000-01-01 10:10:10"));
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_LASTSAVE_DTM, PropertyType.VT_FILETIME, DateTime.Parse("2000-01-01 10:10:10"));
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_LASTAUTHOR, PropertyType.VT_LPSTR, "UserName");
			}
			else
			{
				// Otherwise the current user's name fills both author fields, and the creation and
				// last-save times both get the current local time.
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_AUTHOR, PropertyType.VT_LPSTR, System.Environment.UserName);
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_CREATE_DTM, PropertyType.VT_FILETIME, DateTime.Now);
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_LASTSAVE_DTM, PropertyType.VT_FILETIME, DateTime.Now);
				this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_LASTAUTHOR, PropertyType.VT_LPSTR, System.Environment.UserName);
			}
			// Security is written as the 4-byte integer 0.
			this.AddProperty(_SUMMARY_INFORMATION_SID, (uint)SummaryInformationId.GKPIDSI_DOC_SECURITY, PropertyType.VT_I4, 0);
		}

		/// <summary>
		/// An id with no enum member comes back as its decimal number, because Enum.ToString falls
		/// back to the numeric value.
		/// </summary>
		protected override string GetPropertyName(uint id)
		{
			return ((SummaryInformationId)id).ToString();
		}
	}
}
