using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// The Initializing class for DocumentSummaryInformation OLE property set in excel file (see http://support.microsoft.com/kb/839268 for details)
    /// </summary>
    internal class DocumentSummaryInformation : OlePropertySet
    {
        /// <summary>
        /// Format identifier of the DocumentSummaryInformation property set. It differs from the
        /// SummaryInformation one.
        /// </summary>
        private static readonly Guid _DOCUMENT_SUMMARY_INFORMATION_SID = new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae");

        /// <summary>
        /// Only the code page is set below. The other ids exist so that GetPropertyName can show
        /// readable names.
        /// </summary>
        enum DocumentSummaryInformationId
        {
			GKPIDDSI_CODEPAGE				= 1,    // Codepage
			GKPIDDSI_CATEGORY				= 2,    // Category 
			GKPIDDSI_PRESFORMAT				= 3,    // Presentation Target 
			GKPIDDSI_BYTECOUNT				= 4,    // Bytes 
			GKPIDDSI_LINECOUNT				= 5,	// Lines 
			GKPIDDSI_PARACOUNT				= 6,    // Paragraphs 
			GKPIDDSI_SLIDECOUNT				= 7,    // Slides 
			GKPIDDSI_NOTECOUNT				= 8,	// Notes
			GKPIDDSI_HIDDENCOUNT			= 9,	// Hidden Slides
			GKPIDDSI_MMCLIPCOUNT			= 10,	// MMClips 
			GKPIDDSI_SCALE					= 11,   // Scale 
			GKPIDDSI_HEADINGPAIR			= 12,	// HeadingPairs 
			GKPIDDSI_DOCPARTS				= 13,   // TitlesofParts 
			GKPIDDSI_MANAGER				= 14,	// Manager
			GKPIDDSI_COMPANY				= 15,	// Company
			GKPIDDSI_LINKSDIRTY				= 16,   // LinksDirty	
			GKPIDDSI_CCHWITHSPACES			= 17,   // CCHWithSpaces 
			GKPIDDSI_SHAREDDOC				= 19,   // Shared Doc
			GKPIDDSI_LINKBASE				= 20,   // LinkBase 
			GKPIDDSI_HLINKS					= 21,   // HyperLinks 
			GKPIDDSI_HYPERLINKSCHANGED		= 22,   // HyperLinksChanged 
			GKPIDDSI_VERSION				= 23,   // Version
			GKPIDDSI_DIGSIG					= 24,   // Digital Signature 
			GKPIDDSI_CONTENTTYPE			= 26,   // Content Type
			GKPIDDSI_CONTENTSTATUS			= 27,   // Content Status
			GKPIDDSI_LANGUAGE				= 28,   // Language 
			GKPIDDSI_DOCVERSION				= 29,   // Document Version
		}

        public DocumentSummaryInformation()
        {
        }

        /// <summary>
        /// Sets defalult properties for DocumentSummaryInformation for Excel
        /// </summary>
		public void SetupExcelDefailts()
		{
			// The same code page as in SummaryInformation, cast to short to fit VT_I2.
			this.AddProperty(_DOCUMENT_SUMMARY_INFORMATION_SID, (uint)DocumentSummaryInformationId.GKPIDDSI_CODEPAGE, PropertyType.VT_I2, (short) Encoding.Default.CodePage);
		}

		protected override string GetPropertyName(uint id)
		{
			// An undefined id prints as its number, because Enum.ToString returns the number when
			// no name matches.
			return ((DocumentSummaryInformationId)id).ToString();
		}
	}
}
