/*
 * Reads cells from a legacy binary Excel workbook by copying the Workbook stream of the compound
 * file into a temporary file and scanning that file's stream record by record. Each workbook-wide
 * pass (sheets and date mode, shared strings, formats) saves the stream position, scans from
 * offset zero to the first EOF or its own stopping point, and then restores the position.
 * BeginSheet moves the stream to a sheet's data offset. From there ReadCell returns one cell per
 * call and buffers the extra cells of multi-cell records. A ManualResetEvent lets disposal wait
 * until a running ReadCell scan has left its loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

using Devart.SytaTor.CompoundFile;
using Devart.SytaTor.Excel;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;

namespace DataImportWizards
{
    internal class BiffExcelReader : ExcelWorkbookReader
    {
        public BiffExcelReader(string fileName) : base(fileName)
        {
            // The base constructor runs first, so the workbook stream and the read event exist
            // only after this call returns.
            OpenWorkbook(fileName);
        }

        /// <summary>
        /// Setting isClosing makes a ReadCell that is running stop at its next record, and makes
        /// later calls return null. WaitOne then blocks until that call's finally block signals
        /// readCompleted. The temporary copy of the workbook stream is deleted only after base
        /// disposal has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                isClosing = true;
                readCompleted.WaitOne();
            }
            base.Dispose(disposing);
            if (disposing && File.Exists(tempFilePath))
                File.Delete(tempFilePath);
        }

        /// <summary>
        /// Wraps construction so that callers see a MessageException. An I/O failure keeps its own
        /// message, an ArgumentException becomes the invalid-file message, and a
        /// NotSupportedException becomes the unsupported-version message.
        /// </summary>
        public static BiffExcelReader Create(string fileName)
        {
            try
            {
                return new BiffExcelReader(fileName);
            }
            catch (IOException e)
            {
                throw new MessageException(e.Message, e);
            }
            catch (ArgumentException)
            {
                throw new MessageException(DataExportImportSR.InvalidExcelFile);
            }
            catch (NotSupportedException)
            {
                throw new MessageException(DataExportImportSR.InvalidExcelFileVersion);
            }
        }

        /// <summary>
        /// These are the record kinds ReadCell treats as cell data. Any other record met while
        /// reading a sheet is skipped by its length.
        /// </summary>
        public static bool IsCellRecord(RecordTypes recordType)
        {
            switch (recordType)
            {
                case RecordTypes.LABEL:
                case RecordTypes.RK:
                case RecordTypes.NUMBER:
                case RecordTypes.INTEGER:
                case RecordTypes.LABELSST:
                case RecordTypes.BOOLERR:
                case RecordTypes.RSTRING:
                case RecordTypes.MULRK:
                case RecordTypes.MULBLANK:
                case RecordTypes.STRING:
                case RecordTypes.FORMULA:
                case RecordTypes.BLANK:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts the compound file only if it has a Workbook stream. A file holding only a Book
        /// stream gets the version message, and one with neither stream gets the invalid-file
        /// message. An ArgumentException raised while parsing the container is replaced by the
        /// invalid-file message.
        /// </summary>
        public static CompoundDocument OpenCompoundDocument(string path)
        {
            var compoundDocument = new CompoundDocument();
            Stream fileStream = null;
            fileStream = File.OpenRead(path);
            try
            {
                compoundDocument.OpenDocfile(fileStream);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException(DataExportImportSR.InvalidExcelFile);
            }

            if (!compoundDocument.IsDirectoryExist(WorkbookStreamName) && compoundDocument.IsDirectoryExist(BookStreamName))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.InvalidExcelFileVersion, path));
            if (!compoundDocument.IsDirectoryExist(WorkbookStreamName) && !compoundDocument.IsDirectoryExist(BookStreamName))
                throw new ArgumentException(DataExportImportSR.InvalidExcelFile);
            return compoundDocument;
        }

        /// <summary>
        /// Creates the queue on first use, so ReadCell can test the field for null to see that
        /// nothing was ever buffered.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private Queue<CellRecord> PendingCells()
        {
            if (pendingCells == null)
                pendingCells = new Queue<CellRecord>();
            return pendingCells;
        }

        /// <summary>
        /// Disposes only the temporary workbook stream; the file itself is deleted in Dispose.
        /// </summary>
        public override void Close()
        {
            if (workbookStream != null)
                workbookStream.Dispose();
        }

        internal override void BeginSheet(SheetDescriptor sheet)
        {
            base.BeginSheet(sheet);
            // Cell reads continue from the sheet's data offset, which the workbook-wide passes
            // leave in place because they restore the position they found.
            workbookStream.Position = sheet.GetDataOffset();
        }

        internal override CellRecord ReadCell()
        {
            // While closing, or with no open sheet, no record is read.
            if (!IsSheetOpen() || isClosing)
                return null;
            // Cells buffered from an earlier MULRK or MULBLANK record are handed out first, one
            // per call, before the stream is touched.
            if (pendingCells != null && pendingCells.Count > 0)
                return PendingCells().Dequeue();
            // The event stays unsignaled while the loop runs, so Dispose waits until the scan
            // ends.
            readCompleted.Reset();
            try
            {
                while (workbookStream.CanRead && workbookStream.Position < workbookStream.Length)
                {
                    // Only the record header is read here. The body is read later by ReadData when
                    // needed, or skipped by advancing the position by RecordLength.
                    var recordStream = BiffRecord2.ReadRecordFrom(workbookStream, false);
                    // EOF ends the sheet and a close request ends the scan. Both reset the sheet
                    // state, and the method then returns null.
                    if (recordStream.RecordKind() == RecordTypes.EOF || isClosing)
                    {
                        Reset();
                        break;
                    }
                    if (IsCellRecord(recordStream.RecordKind()))
                    {
                        recordStream.ReadData(workbookStream);
                        if (recordStream.RecordKind() == RecordTypes.MULRK)
                        {
                            // A MULRK record holds several cells, and all of them are queued. The
                            // recursive call returns the first of them; for example, three values
                            // queue three cells, one returned now and two by the next two calls.
                            new MulRkRecord(recordStream).ToCells().ForEach(EnqueueRkCell);
                            return ReadCell();
                        }
                        if (recordStream.RecordKind() == RecordTypes.MULBLANK)
                        {
                            new MulBlankRecord(recordStream).ToCells().ForEach(EnqueueBlankCell);
                            return ReadCell();
                        }
                        return new CellRecord(recordStream);
                    }
                    // Skips the body of a non-cell record without reading it.
                    workbookStream.Position += recordStream.RecordLength();
                }
            }
            finally
            {
                // Signaled on every exit, including returns from inside the loop and exceptions,
                // so Dispose does not wait on a finished call.
                readCompleted.Set();
            }
            return null;
        }

        protected override void LoadSheets()
        {
            base.LoadSheets();
            if (workbookStream == null)
                throw new ArgumentException("Stream is not specified.");
            // Saving and restoring the position keeps a sheet that is being read unaffected by
            // this scan from the start of the stream.
            long position = workbookStream.Position;
            workbookStream.Position = 0L;
            while (workbookStream.Position < workbookStream.Length)
            {
                var recordStream = BiffRecord2.ReadRecordFrom(workbookStream, false);
                // DATEMODE sets the workbook's date base. Each BOUNDSHEET describes one sheet, and
                // sheets are added in file order.
                if (recordStream.RecordKind() == RecordTypes.DATEMODE)
                {
                    recordStream.ReadData(workbookStream);
                    var dateModeRecord = new DateSystemRecord(recordStream);
                    SetBaseDate(dateModeRecord.BaseDate());
                }
                else if (recordStream.RecordKind() == RecordTypes.BOUNDSHEET)
                {
                    recordStream.ReadData(workbookStream);
                    var boundSheetRecord = new SheetRecord(recordStream);
                    GetSheets().Add(new SheetDescriptor(boundSheetRecord));
                }
                else
                {
                    // The first EOF ends the workbook globals, so records after it are not scanned
                    // here.
                    if (recordStream.RecordKind() == RecordTypes.EOF)
                        break;
                    workbookStream.Position += recordStream.RecordLength();
                }
            }
            // Bounds are read for every sheet only after the whole list is built. Each read may
            // move the stream, which the restore below undoes.
            GetSheets().ForEach(ReadSheetBounds);
            workbookStream.Position = position;
        }

        protected override void EnsureSharedStrings()
        {
            if (workbookStream == null)
                throw new ArgumentException("Stream is not specified.");
            long position = workbookStream.Position;
            workbookStream.Position = 0L;
            while (workbookStream.Position < workbookStream.Length)
            {
                var recordStream = BiffRecord2.ReadRecordFrom(workbookStream, false);
                if (recordStream.RecordKind() == RecordTypes.SST)
                {
                    recordStream.ReadData(workbookStream);
                    // The SST body may continue in following CONTINUE records, which are read in
                    // order until the first record of another kind. That record's header is
                    // consumed, which is harmless because the position is restored afterward.
                    BiffRecord2 nextRecord = null;
                    var list = new List<ContinueRecord2>();
                    do
                    {
                        nextRecord = BiffRecord2.ReadRecordFrom(workbookStream, false);
                        if (nextRecord.RecordKind() == RecordTypes.CONTINUE)
                        {
                            nextRecord.ReadData(workbookStream);
                            list.Add(new ContinueRecord2(nextRecord));
                        }
                    }
                    while (nextRecord.RecordKind() == RecordTypes.CONTINUE);
                    SetSharedStrings(new SharedStringTableRecord(recordStream, list));
                    // Only the first SST record is used.
                    break;
                }
                if (recordStream.RecordKind() == RecordTypes.EOF)
                    break;
                workbookStream.Position += recordStream.RecordLength();
            }
            workbookStream.Position = position;
        }

        protected override void LoadFormats()
        {
            base.LoadFormats();
            if (workbookStream == null)
                throw new ArgumentException("Stream is not specified.");
            long position = workbookStream.Position;
            workbookStream.Position = 0L;
            // Becomes true once any XF record is read. After that, the first record that is
            // neither XF nor FORMAT ends the scan.
            bool flag = false;
            while (workbookStream.Position < workbookStream.Length)
            {
                var recordStream = BiffRecord2.ReadRecordFrom(workbookStream, false);
                if (recordStream.RecordKind() == RecordTypes.XF)
                {
                    recordStream.ReadData(workbookStream);
                    GetExtendedFormats().Add(new ExtendedFormatRecord(recordStream));
                    flag = true;
                }
                else if (recordStream.RecordKind() == RecordTypes.FORMAT)
                {
                    recordStream.ReadData(workbookStream);
                    var formatRecord = new FormatRecord2(recordStream);
                    GetFormatCodes().Add(formatRecord.Index, formatRecord.FormatString);
                }
                else
                {
                    if (recordStream.RecordKind() == RecordTypes.EOF || flag)
                        break;
                    workbookStream.Position += recordStream.RecordLength();
                }
            }
            // Sheet bounds are read again here, after the formats have been loaded.
            GetSheets().ForEach(ReadSheetBoundsAfterFormats);
            workbookStream.Position = position;
        }

        /// <summary>
        /// Copies the Workbook stream into a temporary file named after the source file and keeps
        /// that file's stream open for reading. The compound document is disposed whether or not
        /// this setup succeeds.
        /// </summary>
        private void OpenWorkbook(string path)
        {
            BinaryWriter writer = null;
            byte[] buffer = null;
            tempFilePath = string.Empty;
            CompoundDocument compoundDocument = null;
            try
            {
                compoundDocument = OpenCompoundDocument(path);
                // For example, sales.xls gives the base name sales inside the temp folder, which
                // is passed with the .tmp extension to GetUniqueFileName.
                tempFilePath = Path.Combine(FileUtils.GetTempFolderPath(true), Path.GetFileNameWithoutExtension(path));
                tempFilePath = FileUtils.GetUniqueFileName(tempFilePath, ".tmp");
                writer = new BinaryWriter(File.Open(tempFilePath, FileMode.Create));
                buffer = compoundDocument.GetDirectoryData(WorkbookStreamName);
            }
            finally
            {
                compoundDocument?.Dispose();
            }
            // Writing after the compound document is disposed works because the stream's bytes are
            // already held in buffer.
            writer.Write(buffer);
            // Rewinds so that later scans start at the first record.
            writer.BaseStream.Position = 0L;
            workbookStream = writer.BaseStream;
            // Starts signaled, so Dispose does not block when no ReadCell has run.
            readCompleted = new ManualResetEvent(true);
        }
        private static string WorkbookStreamName = "Workbook";
        private static string BookStreamName = "Book";
        private Stream workbookStream;
        private string tempFilePath;
        /// <summary>
        /// Cells expanded from MULRK and MULBLANK records that are waiting to be returned by
        /// ReadCell; null until first needed.
        /// </summary>
        private Queue<CellRecord> pendingCells;
        private ManualResetEvent readCompleted;
        /// <summary>
        /// Set only by Dispose, and checked by ReadCell both before and during its scan.
        /// </summary>
        private bool isClosing;

        private void EnqueueRkCell(RkRecord cell) { PendingCells().Enqueue(cell); }

        private void EnqueueBlankCell(CellRecord cell) { PendingCells().Enqueue(cell); }

        /// <summary>
        /// Both handlers pass the shared workbook stream to the sheet, which reads its bounds from
        /// it at whatever position it needs.
        /// </summary>
        private void ReadSheetBounds(SheetDescriptor _sheet) { _sheet.ReadBounds(workbookStream); }

        private void ReadSheetBoundsAfterFormats(SheetDescriptor _sheet) { _sheet.ReadBounds(workbookStream); }
    }
}
