/*
 * Builds one worksheet of a binary Excel (BIFF) file in two phases. Rows added with AddRow are
 * kept in memory and can be flushed by SaveToCache to a temporary file that starts with a 32-bit
 * row count. Write then flushes the rest, reads the rows back in blocks of 32 and appends the
 * sheet substream to the workbook stream. It patches the sheet's offset into its BOUNDSHEET record
 * and back-fills the INDEX record once the DBCELL offsets are known. InitTempFile must run before
 * any flush, and the IndexingInfo offsets are shared by the workbook and these steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataImportWizards;
namespace Devart.SytaTor.DataExport.Excel
{
    public class Sheet
    {
        /// <summary>
        /// Position of the sheet in the workbook, taken from the sheet count when Workbook.AddSheet
        /// created it.
        /// </summary>
        private int _listIndex;

        /// <summary>
        /// Column descriptions; Write emits one column record per entry, numbering them from column
        /// 0 in list order.
        /// </summary>
        private List<ColInfo> _columns = new List<ColInfo>();

        /// <summary>
        /// Stream offsets gathered while writing: the BOUNDSHEET patch point, the INDEX position,
        /// the DEFCOLWIDTH position and the per-block row, cell and DBCELL offsets.
        /// </summary>
        private IndexingInfo _indexingInfo;

        private Header _header = new Header();

        private Footer _footer = new Footer();

        private string _sheetName;

        /// <summary>
        /// Rows held in memory since the last flush. SaveToCache appends them to the cache file
        /// without removing them, so ClearRows is needed after a flush or the same rows are
        /// appended again.
        /// </summary>
        private XlsCells _cells;

        private List<int> _columnFormats;

        private PrintSettings _options = new PrintSettings();

        /// <summary>
        /// Count of every row ever added, including rows already flushed; it is the total stored in
        /// the cache header and the last row given to DIMENSIONS and INDEX.
        /// </summary>
        private int _lastUsedRow;

        /// <summary>
        /// Widest row seen so far, as a cell count rather than a zero-based column index.
        /// </summary>
        private int _lastUsedColumn;

        private readonly List<MergeArea> _mergeAreas;

        /// <summary>
        /// Path of the on-disk row cache; null until InitTempFile runs.
        /// </summary>
        private string _tempFile;

        public List<ColInfo> Columns
        {
            get { return _columns; }
        }

        public int ListIndex
        {
            get { return _listIndex; }
        }

        internal PrintSettings GetColumnSettings()
        {
            return _options;
        }

        public Header Header
        {
            get { return _header; }
        }

        public Footer Footer
        {
            get { return _footer; }
        }

        public List<int> ColumnFormats
        {
            get { return _columnFormats; }
            set { _columnFormats = value; }
        }

        public IndexingInfo IndexingInfo
        {
            get { return _indexingInfo; }
        }

        public string Name
        {
            get { return _sheetName; }
        }

        public int LastUsedColumn
        {
            get { return _lastUsedColumn; }
        }

        public int LastUsedRow
        {
            get { return _lastUsedRow; }
        }

        /// <summary>
        /// Counts only rows still in memory, not those already flushed to the cache.
        /// </summary>
        public int RowsCount
        {
            get { return _cells.Count; }
        }

        public XlsCells Cells
        {
            get { return _cells; }
        }

        public Sheet(int listIndex, string name)
        {
            _listIndex = listIndex;
            _sheetName = name;
            _cells = new XlsCells(this);
            _mergeAreas = new List<MergeArea>();
            _indexingInfo = new IndexingInfo();
        }

        /// <summary>
        /// Rejects the row once 65535 rows have been added to the sheet. Rows that were flushed to
        /// the cache and cleared still count toward this limit.
        /// </summary>
        public void AddRow(XlsRowCollection row)
        {
            if (_lastUsedRow >= 65535)
            {
                throw new SheetSizeException(DataExportImportSR.ExcelSheetSizeException);
            }

            _cells.Add(row);
            // Keeps the maximum width, so a shorter row never lowers it.
            if (_lastUsedColumn < row.Count)
            {
                _lastUsedColumn = row.Count;
            }

            _lastUsedRow++;
        }

        /// <summary>
        /// Drops in-memory rows only; LastUsedRow and the cache file are left as they are.
        /// </summary>
        public void ClearRows()
        {
            _cells.Clear();
        }

        public void Write(Stream stream)
        {
            // Flushes the remaining rows and rewrites the cache header with the final row count
            // before anything is read back.
            SaveToCache(true);
            _cells.Clear();
            // The sheet is appended at the current end of the stream, and that offset goes into
            // this sheet's BOUNDSHEET field, whose position Workbook.WriteWorkbook stored in
            // BoundSheetOffset.
            uint dataSize = (uint)stream.Length;
            stream.Position = _indexingInfo.BoundSheetOffset;
            new BinaryWriter(stream).Write(dataSize);
            stream.Position = dataSize;
            var reader = new BinaryReader(new FileStream(_tempFile, FileMode.Open));
            try
            {
                // Number of rows to read back, taken from the cache header.
                uint dataCacheSize = reader.ReadUInt32();
                var tmp = BiffRecordFactory.CreateRecord(RecordTypes.BOF);
                ((BofRecord)tmp).SetStreamType(StreamTypes.Sheet);
                tmp.Save(stream);
                // Remembered so WriteIndex can later overwrite this INDEX record in place.
                _indexingInfo.IndexOffset = stream.Position;
                int rest;
                // One INDEX slot per 32-row block, rounded up: 70 rows give 2 remainder 6, so 3
                // slots. The zero-filled placeholder has the same size as the final record
                // WriteIndex writes over it.
                int indexLength = Math.DivRem((int)dataCacheSize, 32, out rest);
                if (rest > 0)
                {
                    indexLength++;
                }

                var index = (IndexRecord)BiffRecordFactory.CreateRecord(RecordTypes.INDEX);
                for (int i = 0; i < indexLength; i++)
                {
                    index.GetOffsets().Add(0);
                }

                index.Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.CALCMODE).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.CALCCOUNT).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.REFMODE).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.ITERATION).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.DELTA).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.SAVERECALC).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.PRINTHEADERS).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.PRINTGRIDLINES).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.GRIDSET).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.GUTS).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.DEFAULTROWHEIGHT).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.WSBOOL).Save(stream);
                _header.Save(stream);
                _footer.Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.HCENTER).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.VCENTER).Save(stream);
                _options.WriteTo(stream);
                // Each column record covers a single column, numbered by its list position, with
                // its width multiplied by 20 before saving.
                for (ushort i = 0; i < (ushort)_columns.Count; i++)
                {
                    ColInfo col = _columns[i];
                    col.FirstColumn = i;
                    col.LastColumn = i;
                    col.Width = (ushort)(_columns[i].Width * 20);
                    col.Save(stream);
                }

                // Offset of DEFCOLWIDTH, later stored in the INDEX record.
                _indexingInfo.DefcolWidthOffsetOffset = stream.Position;
                BiffRecordFactory.CreateRecord(RecordTypes.DEFCOLWIDTH).Save(stream);
                var dimensions = (DimensionsRecord)BiffRecordFactory.CreateRecord(RecordTypes.DIMENSIONS);
                dimensions.SetLastUsedRow((uint)LastUsedRow);
                dimensions.SetLastUsedColumn((ushort)LastUsedColumn);
                dimensions.Save(stream);
                // Rows come back in blocks of up to 32; each block gets its ROW records, then its
                // cell records, then one DBCELL, so the DBCELL count matches the INDEX slots
                // reserved above. With 70 rows the blocks start at rows 0, 32 and 64, which is the
                // rowIndex - batch.Count passed to the writers.
                int rowIndex = 0;
                var batch = new List<XlsRowCollection>(32);
                while (rowIndex < dataCacheSize)
                {
                    batch.Clear();
                    while (batch.Count < 32 && rowIndex < dataCacheSize)
                    {
                        var row = new XlsRowCollection();
                        row.Read(reader);
                        batch.Add(row);
                        rowIndex++;
                    }

                    if (batch.Count == 0)
                    {
                        break;
                    }

                    WriteRowRecords(stream, rowIndex - batch.Count, batch);
                    WriteCellRecords(stream, rowIndex - batch.Count, batch);
                    WriteDbCellRecord(stream);
                }

                // Only now are all DBCELL offsets known, so the INDEX placeholder can be filled
                // in.
                WriteIndex(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.WINDOW2).Save(stream);
                WriteMergedCells(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.SELECTION).Save(stream);
                BiffRecordFactory.CreateRecord(RecordTypes.EOF).Save(stream);
            }
            finally
            {
                // The cache is closed and deleted even when writing fails.
                reader.Close();
                File.Delete(_tempFile);
            }
        }

        /// <summary>
        /// Writes one ROW record per row of a block and records where each starts, for the DBCELL
        /// that closes the block. rowIndex is the sheet row of the block's first entry. LastCol is
        /// the cell count, one past the last used column, and the row's XF comes from its first
        /// cell when it has one.
        /// </summary>
        private void WriteRowRecords(Stream stream, int rowIndex, List<XlsRowCollection> batch)
        {
            for (int i = 0; i < batch.Count; i++)
            {
                _indexingInfo.RowsOffsets.Add(stream.Position);
                XlsRowCollection row = batch[i];
                var rowRecord = (Row)BiffRecordFactory.CreateRecord(RecordTypes.ROW);
                rowRecord.Index = (ushort)(rowIndex + i);
                rowRecord.FirstCol = 0;
                rowRecord.LastCol = (ushort)row.Count;
                if (row.Count > 0)
                {
                    rowRecord.XfIndex = (ushort)row[0].XfStyle;
                }

                rowRecord.Save(stream);
            }
        }

        /// <summary>
        /// Writes the cells of a block row by row, noting where each row's cells begin. SST cells
        /// become LABELSST records carrying the shared-string index stored as the value, Blank
        /// cells become BLANK records with only a style, and every other type becomes a NUMBER
        /// record with the value converted to double. Column numbers are cell positions within the
        /// row, so a row always starts at column 0.
        /// </summary>
        private void WriteCellRecords(Stream stream, int rowIndex, List<XlsRowCollection> batch)
        {
            for (int i = 0; i < batch.Count; i++)
            {
                XlsRowCollection row = batch[i];
                BiffRecord rec = null;
                // Recorded even for a row with no cells, so every row of the block has one entry.
                _indexingInfo.CellsOffsets.Add(stream.Position);
                for (int j = 0; j < row.Count; j++)
                {
                    XlsCell cell = row[j];
                    if (cell.GetCellType() == CellTypes.SST)
                    {
                        var lsst = (LabelSstRecord)BiffRecordFactory.CreateRecord(RecordTypes.LABELSST);
                        lsst.SetRow((ushort)(rowIndex + i));
                        lsst.SetColumn((ushort)j);
                        lsst.SetSstIndex((uint)(int)cell.Value);
                        lsst.SetXfIndex((ushort)cell.XfStyle);
                        rec = lsst;
                    }
                    else if (cell.GetCellType() == CellTypes.Blank)
                    {
                        var blank = (BlankRecord)BiffRecordFactory.CreateRecord(RecordTypes.BLANK);
                        blank.SetRow((ushort)(rowIndex + i));
                        blank.SetColumn((ushort)j);
                        blank.SetXfIndex((ushort)cell.XfStyle);
                        rec = blank;
                    }
                    else
                    {
                        var number = (NumberRecord)BiffRecordFactory.CreateRecord(RecordTypes.NUMBER);
                        number.SetRow((ushort)(rowIndex + i));
                        number.SetColumn((ushort)j);
                        number.SetValue(Convert.ToDouble(cell.Value));
                        number.SetXfIndex((ushort)cell.XfStyle);
                        rec = number;
                    }

                    rec.Save(stream);
                }
            }
        }

        /// <summary>
        /// Closes a block with a DBCELL record and resets the per-block offset lists. Its start
        /// offset is the distance back from the DBCELL to the block's first ROW record. A one-row
        /// block stores a single zero; otherwise the first entry is the distance from the second
        /// ROW record to the first row's cells and each later entry is the gap between consecutive
        /// cell starts. Example: cell starts at 500, 540 and 600 with the second ROW at 420 give
        /// 80, 40 and 60.
        /// </summary>
        private void WriteDbCellRecord(Stream stream)
        {
            var dbcell = (DbCellRecord)BiffRecordFactory.CreateRecord(RecordTypes.DBCELL);
            dbcell.SetStartOffset((uint)(stream.Position - _indexingInfo.RowsOffsets[0]));
            if (_indexingInfo.RowsOffsets.Count == 1)
            {
                dbcell.GetOffsets().Add(0);
            }
            else
            {
                for (int i = 0; i < _indexingInfo.CellsOffsets.Count; i++)
                {
                    if (i > 0)
                    {
                        dbcell.GetOffsets().Add((ushort)(_indexingInfo.CellsOffsets[i] - _indexingInfo.CellsOffsets[i - 1]));
                    }
                    else
                    {
                        dbcell.GetOffsets().Add((ushort)(_indexingInfo.CellsOffsets[0] - _indexingInfo.RowsOffsets[1]));
                    }
                }
            }

            // Saved for the INDEX record that WriteIndex writes last.
            _indexingInfo.DbCellOffsets.Add(stream.Position);
            dbcell.Save(stream);
            _indexingInfo.CellsOffsets.Clear();
            _indexingInfo.RowsOffsets.Clear();
        }

        /// <summary>
        /// Overwrites the zero-filled INDEX placeholder at IndexOffset with the last used row, the
        /// DEFCOLWIDTH offset and each DBCELL offset, then restores the saved position so later
        /// records still append at the end.
        /// </summary>
        private void WriteIndex(Stream stream)
        {
            long pos = stream.Position;
            stream.Position = _indexingInfo.IndexOffset;
            var index = (IndexRecord)BiffRecordFactory.CreateRecord(RecordTypes.INDEX);
            index.SetFirstRow(0);
            index.SetLastRow((uint)LastUsedRow);
            index.SetDefColWidthOffset((uint)_indexingInfo.DefcolWidthOffsetOffset);
            for (int i = 0; i < _indexingInfo.DbCellOffsets.Count; i++)
            {
                index.GetOffsets().Add((uint)_indexingInfo.DbCellOffsets[i]);
            }

            index.Save(stream);
            stream.Position = pos;
        }

        /// <summary>
        /// Places the cache in the directory of fileName under a generated base name and the
        /// export's temporary extension. It must run before SaveToCache or Write, which otherwise
        /// have no path.
        /// </summary>
        public void InitTempFile(string fileName)
        {
            string path = Path.GetDirectoryName(fileName);
            string name = ExcelBinaryHelpers.GetTempFileBaseName();
            _tempFile = Path.Combine(path, name + ExcelExport.TempFileExtension);
        }

        /// <summary>
        /// Appends the in-memory rows to the cache file. A new, empty file first gets the current
        /// row count as a 32-bit header; when saveTotal is true the file is reopened and that
        /// header is overwritten with the final count, which Write uses to know how many rows to
        /// read back. The hidden attribute is applied only when the file already existed before
        /// this call.
        /// </summary>
        public void SaveToCache(bool saveTotal)
        {
            bool hide = File.Exists(_tempFile);
            var stream = new BinaryWriter(new FileStream(_tempFile, FileMode.Append));
            try
            {
                if (stream.BaseStream.Position == 0)
                {
                    stream.Write((uint)_lastUsedRow);
                }

                foreach (var row in _cells)
                {
                    row.WriteCells(stream);
                }
            }
            finally
            {
                stream.Close();
            }

            if (saveTotal)
            {
                try
                {
                    stream = new BinaryWriter(new FileStream(_tempFile, FileMode.Open));
                    stream.Write((uint)_lastUsedRow);
                }
                finally
                {
                    stream.Close();
                }
            }

            if (hide)
            {
                File.SetAttributes(_tempFile, FileAttributes.Hidden);
            }
        }

        /// <summary>
        /// Adds a merge area unless it overlaps one already registered. On each axis the ranges
        /// overlap when the new range strictly encloses the old one or either end of the new range
        /// falls inside it; an area is rejected only when both axes overlap. Example: with rows 2
        /// to 4 and columns 0 to 1 registered, rows 3 to 5 with columns 1 to 2 throw, while rows 5
        /// to 6 with columns 0 to 1 are accepted.
        /// </summary>
        internal void AddMergeArea(MergeArea mergeArea)
        {
            foreach (MergeArea area in _mergeAreas)
            {
                bool columnOverlap = false;
                bool rowOverlap = false;
                if (mergeArea.ColMin < area.ColMin && area.ColMax < mergeArea.ColMax)
                {
                    columnOverlap = true;
                }
                else if ((area.ColMin <= mergeArea.ColMin && area.ColMax >= mergeArea.ColMin) || (area.ColMin <= mergeArea.ColMax && area.ColMax >= mergeArea.ColMax))
                {
                    columnOverlap = true;
                }

                if (mergeArea.RowMin < area.RowMin && area.RowMax < mergeArea.RowMax)
                {
                    rowOverlap = true;
                }
                else if ((area.RowMin <= mergeArea.RowMin && area.RowMax >= mergeArea.RowMin) || (area.RowMin <= mergeArea.RowMax && area.RowMax >= mergeArea.RowMax))
                {
                    rowOverlap = true;
                }

                if (columnOverlap && rowOverlap)
                {
                    throw new ArgumentException("overlaps with existing MergeArea", "mergeArea");
                }
            }

            _mergeAreas.Add(mergeArea);
        }

        /// <summary>
        /// Writes all merge areas as one or more records of at most 1027 areas each. Each record
        /// has a four-byte header of type and little-endian length, a two-byte area count, then
        /// eight bytes per area: first row, last row, first column and last column as 16-bit
        /// little-endian values. Example: 1500 areas give a record of 1027 areas with length 1027 *
        /// 8 + 2 = 8218, then one of 473.
        /// </summary>
        private void WriteMergedCells(Stream stream)
        {
            int skippedCount = 0;
            int mergedCellsCount = _mergeAreas.Count;
            while (mergedCellsCount > 0)
            {
                int mergedInRecord = mergedCellsCount > 1027 ? 1027 : mergedCellsCount;
                int recLength = mergedInRecord * 8 + 2;
                stream.WriteByte(229);
                stream.WriteByte(0);
                stream.WriteByte((byte)(recLength & 0xFF));
                stream.WriteByte((byte)((recLength >> 8) & 0xFF));
                stream.WriteByte((byte)(mergedInRecord & 0xFF));
                stream.WriteByte((byte)((mergedInRecord >> 8) & 0xFF));

                for (int i = 0; i < mergedInRecord; ++i)
                {
                    MergeArea area = _mergeAreas[skippedCount];
                    stream.WriteByte((byte)(area.RowMin & 0xFF));
                    stream.WriteByte((byte)((area.RowMin >> 8) & 0xFF));
                    stream.WriteByte((byte)(area.RowMax & 0xFF));
                    stream.WriteByte((byte)((area.RowMax >> 8) & 0xFF));
                    stream.WriteByte((byte)(area.ColMin & 0xFF));
                    stream.WriteByte((byte)((area.ColMin >> 8) & 0xFF));
                    stream.WriteByte((byte)(area.ColMax & 0xFF));
                    stream.WriteByte((byte)((area.ColMax >> 8) & 0xFF));
                    skippedCount++;
                }

                mergedCellsCount -= mergedInRecord;
            }
        }
    }
}
