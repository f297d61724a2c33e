/*
 * Fills a property set's single section, keyed by a fixed format identifier, with six values: code
 * page, author, last author, creation time, last-save time and a document security value of zero.
 * It sets them through the base class's SetProperty, and PopulateProperties must run before the
 * inherited Save for them to be written. Calling it again replaces each value, since the ids are
 * the same. GetPropertyName lets the inherited ToString show enum member names.
 */
using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    internal class SummaryInformation : PropertySetStream
    {
        private static readonly Guid SectionFormatId = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");

        private enum SummaryPropertyId : int
        {
            GKPIDSI_CODEPAGE = 0x00000001,
            GKPIDSI_TITLE = 0x00000002,
            GKPIDSI_SUBJECT = 0x00000003,
            GKPIDSI_AUTHOR = 0x00000004,
            GKPIDSI_KEYWORDS = 0x00000005,
            GKPIDSI_COMMENTS = 0x00000006,
            GKPIDSI_TEMPLATE = 0x00000007,
            GKPIDSI_LASTAUTHOR = 0x00000008,
            GKPIDSI_REVNUMBER = 0x00000009,
            GKPIDSI_EDITTIME = 0x0000000A,
            GKPIDSI_LASTPRINTED = 0x0000000B,
            GKPIDSI_CREATE_DTM = 0x0000000C,
            GKPIDSI_LASTSAVE_DTM = 0x0000000D,
            GKPIDSI_PAGECOUNT = 0x0000000E,
            GKPIDSI_WORDCOUNT = 0x0000000F,
            GKPIDSI_CHARCOUNT = 0x00000010,
            GKPIDSI_THUMBNAIL = 0x00000011,
            GKPIDSI_APPNAME = 0x00000012,
            GKPIDSI_DOC_SECURITY = 0x00000013,
        }

        public void PopulateProperties()
        {
            // The same unchecked short cast applies, so code page 65001 is stored as -535.
            this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_CODEPAGE, PropertyType.VT_I2, (short)Encoding.Default.CodePage);

            // When the "Autotest" feature is available, a fixed name and a fixed timestamp replace
            // the machine's user name and clock, so repeated runs produce identical values.
            if (Devart.Shell.ServiceManager.Features.IsAvailable("Autotest"))
            {
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_AUTHOR, PropertyType.VT_LPWSTR, "UserName");
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_CREATE_DTM, PropertyType.VT_FILETIME, DateTime.Parse("2000-01-01 10:10:10"));
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_LASTSAVE_DTM, PropertyType.VT_FILETIME, DateTime.Parse("2000-01-01 10:10:10"));
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_LASTAUTHOR, PropertyType.VT_LPWSTR,  "UserName");
            }
            else
            {
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_AUTHOR, PropertyType.VT_LPWSTR, System.Environment.UserName);
                // DateTime.Now is read separately for creation and last save, so the two can
                // differ by the time between the calls.
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_CREATE_DTM, PropertyType.VT_FILETIME, DateTime.Now);
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_LASTSAVE_DTM, PropertyType.VT_FILETIME, DateTime.Now);
                this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_LASTAUTHOR, PropertyType.VT_LPWSTR, System.Environment.UserName);
            }

            // A boxed int, as WriteData's VT_I4 branch requires; passing a short or long here
            // would make Save throw.
            this.SetProperty(SectionFormatId, (uint)SummaryPropertyId.GKPIDSI_DOC_SECURITY, PropertyType.VT_I4, 0);
        }

        protected override string GetPropertyName(uint id)
        {
            return ((SummaryPropertyId)id).ToString();
        }
    }
}
