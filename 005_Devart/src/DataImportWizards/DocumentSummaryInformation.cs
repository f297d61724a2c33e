/*
 * Builds a property set with one section, keyed by a fixed format identifier, that holds only the
 * code page, which it sets through the base class's SetProperty. WriteCodepage must run before the
 * inherited Save, or the section is never created and nothing is written for it. GetPropertyName
 * lets the inherited ToString show enum member names in place of numbers.
 */
using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    internal class DocumentSummaryInformation : PropertySetStream
    {
        private static readonly Guid SectionFormatId = new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae");

        private enum DocumentPropertyId : int
        {
            GKPIDDSI_CODEPAGE = 0x00000001,
            GKPIDDSI_CATEGORY = 0x00000002,
            GKPIDDSI_PRESFORMAT = 0x00000003,
            GKPIDDSI_BYTECOUNT = 0x00000004,
            GKPIDDSI_LINECOUNT = 0x00000005,
            GKPIDDSI_PARACOUNT = 0x00000006,
            GKPIDDSI_SLIDECOUNT = 0x00000007,
            GKPIDDSI_NOTECOUNT = 0x00000008,
            GKPIDDSI_HIDDENCOUNT = 0x00000009,
            GKPIDDSI_MMCLIPCOUNT = 0x0000000a,
            GKPIDDSI_SCALE = 0x0000000b,
            GKPIDDSI_HEADINGPAIR = 0x0000000c,
            GKPIDDSI_DOCPARTS = 0x0000000d,
            GKPIDDSI_MANAGER = 0x0000000e,
            GKPIDDSI_COMPANY = 0x0000000f,
            GKPIDDSI_LINKSDIRTY = 0x00000010,
            GKPIDDSI_CCHWITHSPACES = 0x00000011,
            GKPIDDSI_SHAREDDOC = 0x00000013,
            GKPIDDSI_LINKBASE = 0x00000014,
            GKPIDDSI_HLINKS = 0x00000015,
            GKPIDDSI_HYPERLINKSCHANGED = 0x00000016,
            GKPIDDSI_VERSION = 0x00000017,
            GKPIDDSI_DIGSIG = 0x00000018,
            GKPIDDSI_CONTENTTYPE = 0x0000001a,
            GKPIDDSI_CONTENTSTATUS = 0x0000001b,
            GKPIDDSI_LANGUAGE = 0x0000001c,
            GKPIDDSI_DOCVERSION = 0x0000001d,
        }

        public void WriteCodepage()
        {
            // The cast to short is unchecked, so a code page above 32767 keeps its 16 bits and
            // reads back as negative: 65001 becomes 65001 - 65536 = -535.
            this.SetProperty(SectionFormatId, (uint)DocumentPropertyId.GKPIDDSI_CODEPAGE, PropertyType.VT_I2, (short)Encoding.Default.CodePage);
        }

        protected override string GetPropertyName(uint id)
        {
            // An id that has no member in the enum, such as 0x12, comes back from Enum.ToString as
            // its plain number.
            return ((DocumentPropertyId)id).ToString();
        }
    }
}
