/*
 * Turns RecordTypes values into record objects. CreateRecord switches on the requested type and
 * returns a new instance of the matching record class, built with its parameterless constructor.
 * Four small helpers build the record classes whose constructors take one argument. The class
 * keeps no state, so every call allocates a fresh object and the methods can be called in any
 * order. A type with no case is not skipped quietly: it ends in an exception.
 */
using System;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    /// <summary>
    /// Only static methods and no fields, so nothing carries over from one call to the next.
    /// </summary>
    internal class BiffRecordFactory
    {
        /// <summary>
        /// Returns a new BiffRecord subclass instance for recordType. Nothing is cached, so two
        /// calls with the same type give two separate objects that can be filled in independently.
        /// </summary>
        public static BiffRecord CreateRecord(RecordTypes recordType)
        {
            // Case order has no effect on the result. Supporting another record type means adding
            // a case here; otherwise callers asking for it get the exception from the default
            // branch.
            switch (recordType)
            {
                case RecordTypes.BOF:
                    return new BofRecord();
                case RecordTypes.INDEX:
                    return new IndexRecord();
                case RecordTypes.WRITEACCESS:
                    return new WriteAccessRecord();
                case RecordTypes.CODEPAGE:
                    return new CodePage();
                case RecordTypes.DSF:
                    return new Dsf();
                case RecordTypes.FNGROUPCOUNT:
                    return new FnGroupCount();
                case RecordTypes.WINDOWPROTECT:
                    return new WindowProtect();
                case RecordTypes.PROTECT:
                    return new Protect();
                case RecordTypes.PROT4REV:
                    return new Prot4Rev();
                case RecordTypes.PROT4REVPASS:
                    return new Prot4RevPass();
                case RecordTypes.PASSWORD:
                    return new PasswordRecord();
                case RecordTypes.WINDOW1:
                    return new Window1Record();
                case RecordTypes.BACKUP:
                    return new BackupRecord();
                case RecordTypes.HIDEOBJ:
                    return new HideObj();
                case RecordTypes.DATEMODE:
                    return new DateMode();
                case RecordTypes.PRECISION:
                    return new PrecisionRecord();
                // REFRESHALL maps to the class spelled RefResHall, so search for that spelling
                // when following this case.
                case RecordTypes.REFRESHALL:
                    return new RefResHall();
                case RecordTypes.BOOKBOOL:
                    return new BookBool();
                case RecordTypes.STYLE:
                    return new StyleRecord();
                case RecordTypes.PALETTE:
                    return new Palette();
                case RecordTypes.BOUNDSHEET:
                    return new BoundSheetRecord();
                case RecordTypes.COUNTRY:
                    return new CountryRecord();
                // The SST case returns SharedStringTableRecord2, so code that casts the result
                // must expect that type and not one named after the case.
                case RecordTypes.SST:
                    return new SharedStringTableRecord2();
                case RecordTypes.CALCMODE:
                    return new CalcMode();
                case RecordTypes.CALCCOUNT:
                    return new CalcCount();
                case RecordTypes.REFMODE:
                    return new RefMode();
                case RecordTypes.ITERATION:
                    return new Iteration();
                case RecordTypes.DELTA:
                    return new Delta();
                case RecordTypes.SAVERECALC:
                    return new SaveRecalc();
                case RecordTypes.PRINTHEADERS:
                    return new PrintHeaders();
                case RecordTypes.PRINTGRIDLINES:
                    return new PrintGridLinesRecord();
                case RecordTypes.GRIDSET:
                    return new GridSet();
                case RecordTypes.GUTS:
                    return new GutsRecord();
                case RecordTypes.DEFCOLWIDTH:
                    return new DefColWidth();
                case RecordTypes.HEADER:
                    return new Header();
                case RecordTypes.FOOTER:
                    return new Footer();
                case RecordTypes.HCENTER:
                    return new HCenter();
                case RecordTypes.VCENTER:
                    return new VCenter();
                case RecordTypes.COLINFO:
                    return new ColInfo();
                case RecordTypes.DIMENSIONS:
                    return new DimensionsRecord();
                case RecordTypes.LABELSST:
                    return new LabelSstRecord();
                case RecordTypes.NUMBER:
                    return new NumberRecord();
                case RecordTypes.WSBOOL:
                    return new WsBool();
                case RecordTypes.WINDOW2:
                    return new Window2Record();
                case RecordTypes.SELECTION:
                    return new Selection();
                case RecordTypes.DEFAULTROWHEIGHT:
                    return new DefaultRowHeightRecord();
                // Some case labels differ from the class they produce: SETUP gives
                // PrintSetupRecord and PLS_ZOOM gives ZoomRecord.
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
                    return new Row();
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
                // Any value without a case lands here, including an integer cast to RecordTypes
                // that names no member. It throws a plain System.Exception, so CreateRecord never
                // returns null.
                default:
                    throw new Exception("Undefined record type.");
            }
        }

        /// <summary>
        /// Passes formatType straight to the CellFormat2 constructor. No range check happens here,
        /// so any check rests with that constructor.
        /// </summary>
        public static CellFormat2 CreateXf(int formatType)
        {
            return new CellFormat2(formatType);
        }

        /// <summary>
        /// Builds an ExcelFont from fontHeight without changing or checking the value.
        /// </summary>
        public static ExcelFont CreateFont(int fontHeight)
        {
            return new ExcelFont(fontHeight);
        }

        /// <summary>
        /// Returns a FormatRecord built from index. The method name does not say which record it
        /// makes, so rely on the FormatRecord return type.
        /// </summary>
        public static FormatRecord CreateIndexedRecord(int index)
        {
            return new FormatRecord(index);
        }

        /// <summary>
        /// Returns a NameRecord built from value. As with the other helpers, each call creates a
        /// new object.
        /// </summary>
        public static NameRecord CreateBoolRecord(bool value)
        {
            return new NameRecord(value);
        }
    }
}
