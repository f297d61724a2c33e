/*
 * Holds the workbook-wide tables of a binary Excel file (fonts, number formats, cell XF records,
 * style records, colour palette, shared strings) together with its sheets, and writes them all
 * with WriteWorkbook. The globals come first, including one BOUNDSHEET record per sheet whose
 * offset field position is stored in that sheet's IndexingInfo; each Sheet.Write then appends its
 * substream and patches that field. InitFilePath has to be called before AddSheet, because each
 * new sheet builds its cache path from the stored file name. String cells refer to entries added
 * through AddStringToSst.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using DataImportWizards;
namespace Devart.SytaTor.DataExport.Excel
{
    public class Workbook
    {
        /// <summary>
        /// The most recently added sheet.
        /// </summary>
        private Sheet _activeSheet;

        /// <summary>
        /// Fonts keyed by name; their list indices are assigned on insertion and returned by
        /// GetIndex.
        /// </summary>
        private Dictionary<string, ExcelFont> _fonts = new Dictionary<string, ExcelFont>();

        /// <summary>
        /// XF records keyed by name, written in enumeration order by WriteWorkbook.
        /// </summary>
        private Dictionary<string, CellFormat2> _xfList = new Dictionary<string, CellFormat2>();

        /// <summary>
        /// Built-in style records, written right after the XF list.
        /// </summary>
        private List<StyleRecord> _colorPallete = new List<StyleRecord>();

        /// <summary>
        /// Sheets keyed by name, so adding a second sheet with the same name throws from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, Sheet> _sheets = new Dictionary<string, Sheet>();

        private bool _repeateHeader;

        /// <summary>
        /// Shared string table; cells of type SST store indices into it.
        /// </summary>
        private SharedStringTableRecord2 _stringList = new SharedStringTableRecord2();

        private Palette _palette = new Palette();

        private bool _hasHeader;

        private string _fileName;

        private ExcelFormats _excelFormats;

        private CultureInfo _formatsCulture = CultureInfo.CurrentCulture;

        public ExcelFormats ExcelFormats
        {
            get
            {
                return _excelFormats;
            }

            private set
            {
                _excelFormats = value;
            }
        }

        /// <summary>
        /// Assigning a different CultureInfo instance rebuilds ExcelFormats; the check is by
        /// reference, so an equal culture in a new instance still triggers a rebuild.
        /// </summary>
        public CultureInfo FormatsCulture
        {
            get
            {
                return _formatsCulture;
            }

            set
            {
                if (!ReferenceEquals(_formatsCulture, value))
                {
                    _formatsCulture = value;
                    InitExcelFormats(_formatsCulture);
                }
            }
        }

        /// <summary>
        /// Write-only; it matters only when RepeateTableHeader is set, where WriteWorkbook saves a
        /// bool record holding its negation.
        /// </summary>
        public bool SheetHasHeader
        {
            set { _hasHeader = value; }
        }

        public Palette Palette
        {
            get { return _palette; }
        }

        /// <summary>
        /// Write-only; when true, WriteWorkbook adds SUPBOOK, EXTERNSHEET and a bool record to the
        /// globals.
        /// </summary>
        public bool RepeateTableHeader
        {
            set
            {
                _repeateHeader = value;
            }
        }

        public Dictionary<string, ExcelFont> Fonts
        {
            get
            {
                return _fonts;
            }
        }

        public Dictionary<string, CellFormat2> XfList
        {
            get
            {
                return _xfList;
            }
        }

        public Dictionary<string, Sheet> Sheets
        {
            get
            {
                return _sheets;
            }
        }

        internal SharedStringTableRecord2 GetSharedStrings()
        {
            return _stringList;
        }

        public Sheet ActiveSheet
        {
            get { return _activeSheet; }
        }

        /// <summary>
        /// ExcelFormats is first built from the current culture; setting FormatsCulture later
        /// rebuilds it.
        /// </summary>
        public Workbook()
        {
            InitFonts();
            InitExcelFormats(_formatsCulture);
            InitXfList();
            InitIndexColorPallete();
        }

        /// <summary>
        /// The new sheet's list index is the number of sheets before it, so sheets are numbered 0,
        /// 1, 2 in creation order, and it becomes ActiveSheet.
        /// </summary>
        public Sheet AddSheet(string name)
        {
            var sheet = new Sheet(_sheets.Count, name);

            sheet.InitTempFile(_fileName);
            _sheets.Add(name, sheet);
            _activeSheet = sheet;
            return sheet;
        }

        /// <summary>
        /// The returned index is what an SST cell stores as its value and what becomes the LABELSST
        /// string index.
        /// </summary>
        public int AddStringToSst(string str)
        {
            return _stringList.GetOrAddIndex(str);
        }

        public void InitFilePath(string filePath)
        {
            _fileName = filePath;
        }

        /// <summary>
        /// Adds four identical Arial 10 pt fonts; each takes Count + 1 before insertion as its list
        /// index, so they are numbered 1 to 4.
        /// </summary>
        private void InitFonts()
        {
            _fonts.Add("Defaul1", ExcelFont.FromFont(new Font("Arial", 10f), _fonts.Count + 1));
            _fonts.Add("Defaul2", ExcelFont.FromFont(new Font("Arial", 10f), _fonts.Count + 1));
            _fonts.Add("Defaul3", ExcelFont.FromFont(new Font("Arial", 10f), _fonts.Count + 1));
            _fonts.Add("Defaul4", ExcelFont.FromFont(new Font("Arial", 10f), _fonts.Count + 1));
        }

        private void InitExcelFormats(CultureInfo culture)
        {
            this.ExcelFormats = new ExcelFormats(culture);
        }

        /// <summary>
        /// Adds six built-in style records. Indices are handed out from 16 in order, except Normal,
        /// which is fixed at 0: Comma 16, CommaNoDecimals 17, Currency 18, CurrencyNoDecimals 19,
        /// Normal 0, Percent 20.
        /// </summary>
        private void InitIndexColorPallete()
        {
            ushort index = 16;

            StyleRecord style = new StyleRecord();
            style.SetCellStyle(StyleType.Comma);
            style.Index = index++;
            _colorPallete.Add(style);
            style = new StyleRecord();
            style.SetCellStyle(StyleType.CommaNoDecimals);
            style.Index = index++;
            _colorPallete.Add(style);
            style = new StyleRecord();
            style.SetCellStyle(StyleType.Currency);
            style.Index = index++;
            _colorPallete.Add(style);
            style = new StyleRecord();
            style.SetCellStyle(StyleType.CurrencyNoDecimals);
            style.Index = index++;
            _colorPallete.Add(style);
            style = new StyleRecord();
            style.SetCellStyle(StyleType.Normal);
            style.Index = 0;
            _colorPallete.Add(style);
            style = new StyleRecord();
            style.SetCellStyle(StyleType.Percent);
            style.Index = index++;
            _colorPallete.Add(style);
        }

        /// <summary>
        /// Creates 15 style XFs keyed "Default 0" to "Default 14", each with a list index equal to
        /// its position: entries 1 and 2 use font 1, entries 3 and 4 font 2, the rest font 0. A
        /// 16th entry, "Default 15", differs in not setting the StyleXF flag.
        /// </summary>
        private void InitXfList()
        {
            for (int i = 0; i < 15; i++)
            {
                CellFormat2 xf = new CellFormat2(_xfList.Count);
                xf.HorAlign.SetFlag(HorAlign.General, true);
                xf.VerAlign.SetFlag(VerAlign.Bottom, true);
                xf.CellProt.SetFlag(CellProtection.StyleXF, true);
                xf.CellProt.SetFlag(CellProtection.Locked, true);

                if (i == 0)
                {
                    xf.FontIndex = 0;
                }
                else if (i == 1 || i == 2)
                {
                    xf.FontIndex = 1;
                    xf.UsedAttributes.Fill(61);
                }
                else if (i == 3 || i == 4)
                {
                    xf.FontIndex = 2;
                    xf.UsedAttributes.Fill(61);
                }
                else
                {
                    xf.FontIndex = 0;
                    xf.UsedAttributes.Fill(61);
                }

                _xfList.Add(string.Format(CultureInfo.InvariantCulture, "Default {0}", _xfList.Count), xf);
            }

            CellFormat2 res = new CellFormat2(_xfList.Count);
            res.FontIndex = 0;
            res.FormatIndex = 0;
            res.CellProt.SetFlag(CellProtection.Locked, true);
            res.HorAlign.SetFlag(HorAlign.General, true);
            res.VerAlign.SetFlag(VerAlign.Bottom, true);
            _xfList.Add(string.Format(CultureInfo.InvariantCulture, "Default {0}", _xfList.Count), res);
        }

        /// <summary>
        /// Looks up an index by name in the chosen table; the dictionary lookups throw
        /// KeyNotFoundException for an unknown name, and a WorkbookList value not listed returns 0.
        /// </summary>
        public ushort GetIndex(WorkbookList type, string name)
        {
            switch (type)
            {
                case WorkbookList.Font:
                    return (ushort)_fonts[name].ListIndex;
                case WorkbookList.Format:
                    return ExcelFormats[name].Index;
                case WorkbookList.Sheet:
                    return (ushort)_sheets[name].ListIndex;
                case WorkbookList.Xf:
                    return (ushort)_xfList[name].ListIndex;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes the globals in a fixed order (global records, fonts, formats, XFs, styles,
        /// palette, BOUNDSHEETs, country, optional external-reference records, shared strings,
        /// EOF), then each sheet's substream. Both loops over _sheets.Values run with no change to
        /// the dictionary in between, so they visit sheets in the same order.
        /// </summary>
        internal void WriteWorkbook(Stream stream)
        {
            WriteGlobalRecords(this, stream);
            foreach (ExcelFont font in _fonts.Values)
            {
                font.Save(stream);
            }

            foreach (FormatRecord format in this.ExcelFormats.Formats)
            {
                format.Save(stream);
            }

            foreach (CellFormat2 xf in _xfList.Values)
            {
                xf.Save(stream);
            }

            foreach (StyleRecord style in _colorPallete)
            {
                style.Save(stream);
            }

            _palette.Save(stream);
            ((UsesElfsRecord)BiffRecordFactory.CreateRecord(RecordTypes.USESELFS)).Save(stream);
            foreach (Sheet sheet in _sheets.Values)
            {
                var bounshetRec = (BoundSheetRecord)BiffRecordFactory.CreateRecord(RecordTypes.BOUNDSHEET);
                bounshetRec.SetSheetName(sheet.Name);
                bounshetRec.SetSheetType(SheetTypes.Workheet);
                bounshetRec.SetVisibility(Visibility.Visible);
                // stream.Length is taken as the record's start, so the stored position is 4 bytes
                // into the BOUNDSHEET record, the field Sheet.Write later overwrites with the
                // sheet's start offset.
                sheet.IndexingInfo.BoundSheetOffset = stream.Length + 4;
                bounshetRec.Save(stream);
            }

            ((CountryRecord)BiffRecordFactory.CreateRecord(RecordTypes.COUNTRY)).Save(stream);

            if (_repeateHeader)
            {
                BiffRecordFactory.CreateRecord(RecordTypes.SUPBOOK).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.EXTERNSHEET).Save(stream);
                BiffRecordFactory.CreateBoolRecord(!_hasHeader).Save(stream);
            }

            _stringList.WriteTable(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.EOF).Save(stream);
            foreach (Sheet sheet in _sheets.Values)
            {
                sheet.Write(stream);
            }
        }

        /// <summary>
        /// Writes the fixed records that open the globals; TABID is filled from the sheet count, so
        /// every sheet must be added before this runs.
        /// </summary>
        private static void WriteGlobalRecords(Workbook workbook, Stream stream)
        {
            BiffRecordFactory.CreateRecord(RecordTypes.BOF).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.INTERFACEHDR).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.MMS).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.INTERFACEEND).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.WRITEACCESS).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.CODEPAGE).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.DSF).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.EXCEL9FILE).Save(stream);
            BiffRecord record = BiffRecordFactory.CreateRecord(RecordTypes.TABID);
            ((TabIdRecord)record).FillTabIds(workbook.Sheets.Count);
            record.Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.FNGROUPCOUNT).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.WINDOWPROTECT).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.PROTECT).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.PASSWORD).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.PROT4REV).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.PROT4REVPASS).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.WINDOW1).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.BACKUP).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.HIDEOBJ).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.DATEMODE).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.PRECISION).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.REFRESHALL).Save(stream);
            BiffRecordFactory.CreateRecord(RecordTypes.BOOKBOOL).Save(stream);
        }
    }
}
