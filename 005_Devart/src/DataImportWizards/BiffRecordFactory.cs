using System;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    /// <summary>
    /// Maps each record type to a new empty record object for the binary workbook writer.
    /// </summary>
    internal class BiffRecordFactory
    {
        /// <summary>
        /// Returns a fresh instance on every call; record types not listed throw instead of
        /// returning null.
        /// </summary>
        public static BiffRecord CreateRecord(RecordTypes recordType)
        {
            switch (recordType)
            {
                case RecordTypes.BOF:
                    return new BofRecord();
                case RecordTypes.INDEX:
                    return new IndexRecord();
                case RecordTypes.WRITEACCESS:
                    return new WriteAccessRecord();
                case RecordTypes.CODEPAGE:
                    return new CodePageRecord();
                case RecordTypes.DSF:
                    return new DsfRecord();
                case RecordTypes.FNGROUPCOUNT:
                    return new FnGroupCountRecord();
                case RecordTypes.WINDOWPROTECT:
                    return new WindowProtectRecord();
                case RecordTypes.PROTECT:
                    return new ProtectRecord();
                case RecordTypes.PROT4REV:
                    return new Prot4RevRecord();
                case RecordTypes.PROT4REVPASS:
                    return new Prot4RevPassRecord();
                case RecordTypes.PASSWORD:
                    return new PasswordRecord();
                case RecordTypes.WINDOW1:
                    return new Window1Record();
                case RecordTypes.BACKUP:
                    return new BackupRecord();
                case RecordTypes.HIDEOBJ:
                    return new HideObjRecord();
                case RecordTypes.DATEMODE:
                    return new DateModeRecord();
                case RecordTypes.PRECISION:
                    return new PrecisionRecord();
                case RecordTypes.REFRESHALL:
                    return new RefreshAllRecord();
                case RecordTypes.BOOKBOOL:
                    return new BookBoolRecord();
                case RecordTypes.STYLE:
                    return new StyleRecord();
                case RecordTypes.PALETTE:
                    // This case and a few others (HEADER, FOOTER, COLINFO) create classes without
                    // the "Record" suffix; the mapping is still one-to-one.
                    return new Palette();
                case RecordTypes.BOUNDSHEET:
                    return new BoundSheetRecord();
                case RecordTypes.COUNTRY:
                    return new CountryRecord();
                case RecordTypes.SST:
                    // The shared string table uses SharedStringTableRecord2.
                    return new SharedStringTableRecord2();
                case RecordTypes.CALCMODE:
                    return new CalcModeRecord();
                case RecordTypes.CALCCOUNT:
                    return new CalcCountRecord();
                case RecordTypes.REFMODE:
                    return new RefModeRecord();
                case RecordTypes.ITERATION:
                    return new IterationRecord();
                case RecordTypes.DELTA:
                    return new DeltaRecord();
                case RecordTypes.SAVERECALC:
                    return new SaveRecalcRecord();
                case RecordTypes.PRINTHEADERS:
                    return new PrintHeadersRecord();
                case RecordTypes.PRINTGRIDLINES:
                    return new PrintGridLinesRecord();
                case RecordTypes.GRIDSET:
                    return new GridSetRecord();
                case RecordTypes.GUTS:
                    return new GutsRecord();
                case RecordTypes.DEFCOLWIDTH:
                    return new DefColWidthRecord();
                case RecordTypes.HEADER:
                    return new Header();
                case RecordTypes.FOOTER:
                    return new Footer();
                case RecordTypes.HCENTER:
                    return new HCenterRecord();
                case RecordTypes.VCENTER:
                    return new VCenterRecord();
                case RecordTypes.COLINFO:
                    return new ColInfo();
                case RecordTypes.DIMENSIONS:
                    return new DimensionsRecord();
                case RecordTypes.LABELSST:
                    return new LabelSstRecord();
                case RecordTypes.NUMBER:
                    return new NumberRecord();
                case RecordTypes.WSBOOL:
                    return new WsBoolRecord();
                case RecordTypes.WINDOW2:
                    return new Window2Record();
                case RecordTypes.SELECTION:
                    return new SelectionRecord();
                case RecordTypes.DEFAULTROWHEIGHT:
                    return new DefaultRowHeightRecord();
                case RecordTypes.SETUP:
                    return new PrintSetupRecord();
                case RecordTypes.PLS_ZOOM:
                    return new ZoomRecord();
                case RecordTypes.SUPBOOK:
                    return new SupBookRecord();
                case RecordTypes.EXTERNSHEET:
                    return new ExternSheetRecord();
                case RecordTypes.BLANK:
                    return new BlankRecord();
                case RecordTypes.INTERFACEHDR:
                    return new InterfaceHdrRecord();
                case RecordTypes.INTERFACEEND:
                    return new InterfaceEndRecord();
                case RecordTypes.ROW:
                    return new RowRecord();
                case RecordTypes.MMS:
                    return new MmsRecord();
                case RecordTypes.EXCEL9FILE:
                    return new Excel9FileRecord();
                case RecordTypes.USESELFS:
                    return new UsesElfsRecord();
                case RecordTypes.DBCELL:
                    return new DbCellRecord();
                case RecordTypes.TABID:
                    return new TabIdRecord();
                case RecordTypes.EOF:
                    return new EofRecord();
                default:
                    // Any record type not handled above ends up here, including values added to
                    // RecordTypes later.
                    throw new Exception("Undefined record type.");
            }
        }

        /// <summary>
        /// Creates a cell format for the given format type; it is not registered in any table here.
        /// </summary>
        public static CellFormat2 CreateXf(int formatType)
        {
            return new CellFormat2(formatType);
        }

        /// <summary>
        /// The height is passed unchanged to ExcelFont; this method does no unit conversion.
        /// </summary>
        public static ExcelFont CreateFont(int fontHeight)
        {
            return new ExcelFont(fontHeight);
        }

        /// <summary>
        /// Despite the name, this creates a FormatRecord for the given index.
        /// </summary>
        public static FormatRecord CreateIndexedRecord(int index)
        {
            return new FormatRecord(index);
        }

        /// <summary>
        /// Despite the name, this creates a NameRecord from the given flag.
        /// </summary>
        public static NameRecord CreateBoolRecord(bool value)
        {
            return new NameRecord(value);
        }
    }
}
