/*
 * Reads cell values from a binary Excel workbook. Opening the file extracts the workbook stream
 * from its compound document into a temporary file, and that file then serves as the seekable
 * record stream for every later scan. Sheets, shared strings and format tables are built lazily on
 * first use by the base class. Each builder scans BIFF records from offset 0 and puts the stream
 * position back, so it can run between calls to BeginRead and ReadNextCell. ReadNextCell walks one
 * sheet's records from its BOF offset and splits multi-cell records into single cells through a
 * queue. Dispose waits on a reset event until any read in progress has finished, then closes the
 * stream and deletes the temporary file.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Devart.SytaTor.Excel;
using Devart.SytaTor.CompoundFile;
using System.Threading;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.Shell;


namespace Devart.SytaTor.DataImport
{
  class ExcelBiffReader : ExcelReaderBase
  {
    /// <summary>
    /// Read/write stream on the temporary copy of the workbook stream; every record scan in this
    /// class seeks and reads on it.
    /// </summary>
    Stream stream = null;
    /// <summary>
    /// Path of the temporary copy, deleted on Dispose; it stays empty until OpenFile has built a
    /// unique name.
    /// </summary>
    string tempFileName = string.Empty;
    /// <summary>
    /// Holds cells split out of MULRK and MULBLANK records; ReadNextCell hands these out one per
    /// call before it reads more records.
    /// </summary>
    Queue<Blank> prefetchQueue;
    // for thread synchronization.
    ManualResetEvent manual;
    /// <summary>
    /// Set by Dispose so that a running or later ReadNextCell returns null instead of reading
    /// further.
    /// </summary>
    bool stopThread = false;
    /// <summary>
    /// The compound-document entry that OpenFile extracts; OpenCompoundFile rejects a file that
    /// lacks it.
    /// </summary>
    static string documentStreamName = "Workbook";
    static string documentStreamName97 = "Book";    


    /// <summary>
    /// Everything is opened eagerly here, so a bad file fails at construction; Create turns those
    /// failures into MessageException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ExcelBiffReader(string fileName)
      : base(fileName)
    {      
      OpenFile(fileName);
    }

    /// <summary>
    /// Order matters: stop the reader, wait for the event that ReadNextCell resets and sets, then
    /// let the base close the stream through Close, and only then delete the temporary file, which
    /// could still be held open before that.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.stopThread = true;
        // Blocks while a ReadNextCell call is between its Reset and the Set in its finally block;
        // with no read running, the event is already signalled.
        this.manual.WaitOne();
      }
      base.Dispose(disposing);
      if (disposing && File.Exists(this.tempFileName))
      {
        File.Delete(this.tempFileName);
      }
    }

    /// <summary>
    /// Create.
    /// </summary>
    /// <param name="fileName">File name.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static ExcelBiffReader Create(string fileName)
    {
      // Maps construction failures to messages: an IOException keeps its own text, an
      // ArgumentException becomes the invalid-file message, and a NotSupportedException becomes
      // the version message.
      try
      {
        return new ExcelBiffReader(fileName);
      }
      catch (IOException ex)
      {
        throw new Devart.Shell.MessageException(ex.Message, ex);
      }
      catch (ArgumentException)
      {
        throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile);
      }
      catch (NotSupportedException)
      {
        throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFileVersion);
      }
    }

    /// <summary>
    /// Specify a type of records is data records or not.
    /// </summary>
    /// <param name="type">Type of records.</param>
    /// <returns>True if this is data records.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static bool IsDataCell(RecordTypes type)
    {
      // Exactly these twelve record types carry cell data; ReadNextCell and InitSheetDimentions
      // use this test to choose which records to decode and which to skip.
      switch (type)
      {
        case RecordTypes.BLANK:
        case RecordTypes.BOOLERR:
        case RecordTypes.INTEGER:
        case RecordTypes.LABEL:
        case RecordTypes.LABELSST:
        case RecordTypes.NUMBER:
        case RecordTypes.RK:
        case RecordTypes.RSTRING:
        case RecordTypes.MULRK:
        case RecordTypes.MULBLANK:
        case RecordTypes.FORMULA:
        case RecordTypes.STRING:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Open file as a compound file.
    /// </summary>
    /// <param name="fileName">Name of the compound file to open.</param>
    /// <returns><see cref="Devart.SytaTor.CompoundFile.CompoundDocument"/>.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static CompoundDocument OpenCompoundFile(string fileName)
    {
      // The opened file stream is passed to the document; the document is not disposed on the
      // error paths here, only in OpenFile.
      CompoundDocument document = new CompoundDocument();      
      Stream fileStream = null;
      fileStream = File.OpenRead(fileName);
      try
      {
        // A parse failure surfaces as an ArgumentException with the invalid-file message, whatever
        // the inner message was.
        document.OpenDocfile(fileStream);
      }
      catch (ArgumentException)
      {
        throw new ArgumentException(DataExportImportSR.InvalidExcelFile);
      }
     
      // A document that has only the older-named stream is rejected with the version message that
      // includes the file name; a document with neither stream gets the invalid-file message.
      if (!document.IsDirectoryExist(ExcelBiffReader.documentStreamName) && document.IsDirectoryExist(ExcelBiffReader.documentStreamName97))
      {
        throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, DataExportImportSR.InvalidExcelFileVersion, fileName));
      }
      if (!document.IsDirectoryExist(ExcelBiffReader.documentStreamName) && !document.IsDirectoryExist(ExcelBiffReader.documentStreamName97))
      {
        throw new ArgumentException(DataExportImportSR.InvalidExcelFile);
      }
      return document;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
Queue<Blank> GetPrefetchQueue()
    {
      // Created on first use so readers that never meet a multi-cell record never allocate a
      // queue.
      if (this.prefetchQueue == null)
      {
        this.prefetchQueue = new Queue<Blank>();
      }
      return this.prefetchQueue;
    }

    #region Public methods.
    /// <summary>
    /// Close. Disposes the underlying stream.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void Close()
    {
      // The stream is set only by OpenFile, so it is null only if construction failed part way.
      if (this.stream != null)
      {
        this.stream.Dispose();
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal override void BeginRead(SheetInfo sheet)
    {
      // The base sets CanRead; positioning at the sheet's BOF offset makes the next ReadNextCell
      // start at that sheet's first record.
      base.BeginRead(sheet);
      this.stream.Position = sheet.BofOffset;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal override Blank ReadNextCell()
    {
      // After EOF, EndRead clears CanRead, so later calls return null without touching the stream.
      if (!this.CanRead || this.stopThread)
      {
        return null;
      }

      // Queued cells from an earlier multi-cell record are drained first, in their original order,
      // before any new record is read.
      if (this.prefetchQueue != null && this.prefetchQueue.Count > 0)
      {
        return this.GetPrefetchQueue().Dequeue();
      }

      // Unsignalled while records are being read, so Dispose's WaitOne cannot proceed mid-record;
      // the finally block signals it again on every exit, including exceptions.
      this.manual.Reset();           
      try
      {
        while (this.stream.CanRead && (this.stream.Position < this.stream.Length))
        {
          BiffRecord record = BiffRecord.ReadBase(this.stream, false);
          // The first EOF after the sheet's BOF ends that sheet; EndRead makes every following
          // call return null until BeginRead is called again.
          if ((record.Type == RecordTypes.EOF) || this.stopThread)          
          {
            this.EndRead();
            return null;
          }
          if (IsDataCell(record.Type))
          {
            // Only data records have their body decoded; every other record is skipped by
            // advancing the position by its Size.
            record.InitData(this.stream);
            if (record.Type == RecordTypes.MULRK)
            {
              MulRk mulRk = new MulRk(record);
              // Every cell of the record is queued; the recursive call then returns the first one
              // from the queue, so one call still yields exactly one cell.
              mulRk.GetRkList().ForEach(rk=> GetPrefetchQueue().Enqueue(rk));
              return this.ReadNextCell();
            }
            else if (record.Type == RecordTypes.MULBLANK)
            {
              MulBlank mulblank = new MulBlank(record);
              mulblank.GetBlankList().ForEach(blank=> GetPrefetchQueue().Enqueue(blank));
              return this.ReadNextCell();
            }
            else
            {
              return new Blank(record);
            }
          }
          this.stream.Position += record.Size;
        }
      }
      finally
      {
        this.manual.Set();
      }  
      // Reached when the stream runs out without an EOF record; CanRead stays set in that case.
      return null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void InitSheets()
    {
      // The base assigns a new empty list, so the Sheets property used below does not call
      // InitSheets again.
      base.InitSheets();

      if (this.stream == null)
      {
        throw new ArgumentException("Stream is not specified.");
      }
      // The caller's position is saved and restored at the end, so a read in progress is not
      // disturbed.
      long startOffset = this.stream.Position;
      this.stream.Position = 0;

      // Only the workbook globals are scanned: the first EOF ends them, before any sheet's own
      // records.
      while (this.stream.Position < this.stream.Length)
      {
        BiffRecord record = BiffRecord.ReadBase(this.stream, false);

        if (record.Type == RecordTypes.DATEMODE)
        {
          record.InitData(this.stream);
          DateMode dateMode = new DateMode(record);
          // The date system declared by the DATEMODE record becomes the reader's BaseDate; without
          // such a record BaseDate keeps its default value.
          this.BaseDate = dateMode.BaseDate;
        }
        else if (record.Type == RecordTypes.BOUNDSHEET)
        {
          record.InitData(this.stream);
          // Each BOUNDSHEET record supplies one sheet's name and the stream offset of its BOF
          // record.
          this.Sheets.Add(new SheetInfo(new BoundSheet(record)));
        }
        else if (record.Type == RecordTypes.EOF)
        {
          break;
        }
        else
        {
          this.stream.Position += record.Size;
        }
      }
      // Each sheet seeks to its own BOF to find its bounds, which moves the stream; the restore
      // below undoes that.
      this.Sheets.ForEach(a => a.InitSheetDimentions(this.stream));
      this.stream.Position = startOffset;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void InitSst()
    {
      if (this.stream == null)
      {
        throw new ArgumentException("Stream is not specified.");
      }

      // No base call is made here: if no SST record appears before the first EOF, Sst is left
      // unchanged.
      long startOffset = this.stream.Position;
      this.stream.Position = 0;

      while (this.stream.Position < this.stream.Length)
      {
        BiffRecord record = BiffRecord.ReadBase(this.stream, false);
        if (record.Type == RecordTypes.SST)
        {
          record.InitData(this.stream);
          BiffRecord nextRecord = null;
          List<Continue> continues = new List<Continue>();
          // The string table may run on into any number of following CONTINUE records; they are
          // gathered in order so Sst can join them.
          do
          {
            nextRecord = BiffRecord.ReadBase(this.stream, false);
            if (nextRecord.Type == RecordTypes.CONTINUE)
            {
              nextRecord.InitData(this.stream);
              continues.Add(new Continue(nextRecord));
            }
          }
          while (nextRecord.Type == RecordTypes.CONTINUE);
          this.Sst = new Sst(record, continues);
          break;
        }
        else if (record.Type == RecordTypes.EOF)
        {
          break;
        }
        this.stream.Position += record.Size;
      }
      this.stream.Position = startOffset;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void InitXfList()
    {
      // The base creates empty XF and format collections, which the loop below fills.
      base.InitXfList();

      if (this.stream == null)
      {
        throw new ArgumentException("Stream is not specified.");
      }
      long startOffset = this.stream.Position;
      this.stream.Position = 0;

      bool hasFormat = false;

      while (this.stream.Position < this.stream.Length)
      {
        BiffRecord record = BiffRecord.ReadBase(this.stream, false);
        if (record.Type == RecordTypes.XF)
        {
          record.InitData(this.stream);
          this.XfList.Add(new Xf(record));
          hasFormat = true;
        }
        else if (record.Type == RecordTypes.FORMAT)
        {
          record.InitData(this.stream);
          Format format = new Format(record);
          // Format strings are keyed by their format index; Dictionary.Add throws if the same
          // index appears twice.
          this.FormatList.Add(format.Index, format.FormatString);
        }
        else if ((record.Type == RecordTypes.EOF) || hasFormat)
        {
          break;
        }
        else
        {
          this.stream.Position += record.Size;
        }
      }
      // Touching Sheets here builds the sheet list if it does not exist yet, and the bounds of
      // every sheet are computed again.
      this.Sheets.ForEach(a => a.InitSheetDimentions(this.stream));
      this.stream.Position = startOffset;
    }
    #endregion   
    /// <summary>
    /// initializes fields
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void OpenFile(string fileName)
    {
      // Open compound file and get workbook stream data.
      // Copy workbook stream data into a temp file and open new stream on this file.
      BinaryWriter writer = null;
      byte[] workBookStreamData = null;
      this.tempFileName = string.Empty;
      CompoundDocument document = null;
      try
      {
        // Throws ArgumentException for a file that is not a valid compound document or lacks the
        // expected stream; no temporary file exists yet at that point.
        document = OpenCompoundFile(fileName);
        // Create temp file.
        this.tempFileName = Path.Combine(FileUtils.GetTempFolderPath(true), Path.GetFileNameWithoutExtension(fileName));
        this.tempFileName = FileUtils.GetUniqueFileName(tempFileName, ".tmp");
        writer = new BinaryWriter(File.Open(tempFileName, FileMode.Create));
        workBookStreamData = document.GetDirectoryData(ExcelBiffReader.documentStreamName);
      }
      finally
      {
        // The document is released whether or not extraction succeeded; its data has already been
        // copied into the byte array.
        if (document != null)
        {
          document.Dispose();
        }
      }
      // The whole workbook stream is written out before any reading, giving later scans a plain
      // file they can seek freely.
      writer.Write(workBookStreamData);
      writer.BaseStream.Position = 0;
      // The writer's stream was opened with FileMode.Create and so can also be read; it is kept as
      // the record stream and rewound to 0 for the scans.
      this.stream = writer.BaseStream;
      // Starts signalled, so Dispose does not block when no ReadNextCell is running.
      this.manual = new ManualResetEvent(true);
    }
  }  

  /// <summary>
  /// Sheet information.
  /// </summary>
  class SheetInfo
  {
    /// <summary>
    /// Sheet name, from the BOUNDSHEET record or from the name passed to the constructor.
    /// </summary>
    string name;
    /// <summary>
    /// Gets name
    /// </summary>
    public string Name
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return name; }
    }

    /// <summary>
    /// Absolute offset of the sheet's BOF record in the workbook stream; BeginRead and
    /// InitSheetDimentions seek to it.
    /// </summary>
    uint bofOffset;
    /// <summary>
    /// Gets start of sheet data.
    /// </summary>
    public uint BofOffset
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return bofOffset; }
    }

    /// <summary>
    /// Set only by the name/id constructor; the BoundSheet path leaves it null.
    /// </summary>
    string sheetReferenceId;

    /// <summary>
    /// Gets sheet id.
    /// </summary>
    public string ReferenceId
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return sheetReferenceId; }
    }

    /// <summary>
    /// Bounds of the used range; they start at 0 and are filled from a DIMENSIONS record or widened
    /// by data cells.
    /// </summary>
    uint rowFirst;
    uint rowLast;
    uint colFirst;
    uint colLast;

    /// <summary>
    /// Used-range rectangle: X and Y are the first column and row, Width and Height come from the
    /// spans computed in InitSheetDimentions.
    /// </summary>
    System.Drawing.Rectangle rangeBounds;

    /// <summary>
    /// Gets bounds of sheet data.
    /// </summary>
    public System.Drawing.Rectangle Bounds
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.rangeBounds; }
    }

    /// <summary>
    /// Create new instance of SheetInfo class.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SheetInfo()
    {
    }

    /// <summary>
    /// Create new instance of SheetInfo class.
    /// </summary>
    /// <param name="boundSheet">Bound sheet record.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SheetInfo(BoundSheet boundSheet)
    {
      // Sheets built from a BOUNDSHEET record have a name and an offset but no reference id.
      this.name = boundSheet.SheetName;      
      this.bofOffset = boundSheet.BofOffset;
    }

    /// <summary>
    /// Create new instance of SheetInfo class.
    /// </summary>
    /// <param name="name">Sheet name.</param>
    /// <param name="referenceId">Sheet id.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SheetInfo(string name, string referenceId)
    {
      this.name = name;
      this.sheetReferenceId = referenceId;
    }

    /// <summary>
    /// Initialize sheet dimentions.
    /// </summary>
    /// <param name="biffStream">Stream.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void InitSheetDimentions(Stream biffStream)
    {
      // Scans only this sheet, from its BOF up to its EOF, and leaves the stream position at the
      // end of the scan; callers restore the position themselves.
      biffStream.Position = this.bofOffset;
      bool wasData = false;
      while (biffStream.Position < biffStream.Length)
      {
        BiffRecord record = BiffRecord.ReadBase(biffStream, false);
        if (record.Type == RecordTypes.DIMENSIONS)
        {
          record.InitData(biffStream);
          Dimensions dimensions = new Dimensions(record);
          this.rowFirst = dimensions.FirstUsedRow;
          this.rowLast = dimensions.LastUsedRow;
          this.colFirst = dimensions.FirstUsedColumn;
          this.colLast = dimensions.LastUsedColumn;

          // A DIMENSIONS record with any nonzero bound is taken as final and the scan stops; an
          // all-zero record lets the scan go on and widen the bounds from the data cells.
          if ((this.rowFirst > 0) || (this.rowLast > 0) || (this.colFirst > 0))
          {
            break;
          }
          if (this.colLast > 0)
          {
            break;
          }
        }
        else if (ExcelBiffReader.IsDataCell(record.Type))
        {
          // Marks that the bounds came from cells, which adds 1 to the width and height at the
          // end.
          wasData = true;
          record.InitData(biffStream);
          Blank blank = new Blank(record);
          // The first row and column only ever decrease, and the last row and column only ever
          // increase, so the bounds grow to cover every cell seen.
          if (this.colFirst > blank.Col)
          {
            this.colFirst = blank.Col;
          }
          if (this.rowFirst > blank.Row)
          {
            this.rowFirst = blank.Row;
          }

          if (blank.Row > this.rowLast)
          {
            this.rowLast = blank.Row;
          }
          if (blank.Col > this.colLast)
          {
            this.colLast = blank.Col;
          }
        }
        else if (record.Type == RecordTypes.EOF)
        {
          break;
        }
        else
        {
          biffStream.Position += record.Size;
        }
      }
      // Example: cells found at row 2 and column 3 after an all-zero DIMENSIONS give X=0, Y=0,
      // Width=3-0+1=4, Height=2-0+1=3. A DIMENSIONS record with rows 0..5 and columns 0..3 stops
      // the scan with no +1 and gives Width 3 and Height 5.
      this.rangeBounds = new System.Drawing.Rectangle(((int)this.colFirst), ((int)this.rowFirst), ((int)(this.colLast - this.colFirst)) + (wasData ? 1 : 0), ((int)(this.rowLast - this.rowFirst)) + (wasData ? 1 : 0));
    }

    /// <summary>
    /// Initialize sheet dimentions.
    /// </summary>
    /// <param name="referenceString">Range address.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void InitSheetDimentions(string referenceString)
    {
      // Bounds come straight from a range address string, with no stream involved.
      this.rangeBounds = ExcelHelper.ParseExcelRange(referenceString, true);
    }
  }

  /// <summary>
  /// Base class that provides a fast, non-cached, forward-only way of reading the contents of a Excel file.
  /// </summary>  
  abstract class ExcelReaderBase : IDisposable
  {
    /// <summary>
    /// Create new instance of ExcelReaderBase class.
    /// </summary>
    /// <param name="fileName">File name.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ExcelReaderBase(string fileName)
    {

    }    

    #region IDisposable Members

    /// <summary>
    /// Release resources.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void Dispose()
    {
      // Calls only Dispose(true), which closes through the abstract Close; derived classes add
      // their own cleanup by overriding Dispose(bool).
      this.Dispose(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.Close();
      }
    }

    #endregion

    /// <summary>
    /// Date system base, set by derived readers from the workbook; it keeps the default DateTime
    /// until they set it.
    /// </summary>
    DateTime baseDate;
    /// <summary>
    /// Gets base date.
    /// </summary>
    public DateTime BaseDate
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.baseDate; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected set { this.baseDate = value; }
    }

    /// <summary>
    /// Closes the current ExcelReader and the underlying stream.
    /// </summary>
public abstract void Close();

    // read/initialization data logic    
    List<SheetInfo> sheets = null;

    /// <summary>
    /// Gets sheets.
    /// </summary>
public List<SheetInfo> Sheets
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        // The list is built on first access by the derived InitSheets and reused after that.
        if (this.sheets == null)
        {
          this.InitSheets();
        }
        return this.sheets;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected set { this.sheets = value; }
    }

    /// <summary>
    /// Set by BeginRead and cleared by EndRead when a sheet's EOF is reached.
    /// </summary>
    bool canRead = false;
    /// <summary>
    /// Gets a value indicating whether next record exists to read.
    /// </summary>
    public bool CanRead
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.canRead; }
    }

    /// <summary>
    /// Custom number formats keyed by format index; null until InitXfList runs.
    /// </summary>
    Dictionary<uint, string> formatList = null;
    /// <summary>
    /// Gets new formats list.
    /// </summary>
    protected Dictionary<uint, string> FormatList
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.formatList; }
    }

    /// <summary>
    /// Shared strings table, loaded lazily by GetSstString through InitSst.
    /// </summary>
    ISharedStringsTable sst = null;
    /// <summary>
    /// Gets or sets shared strings table.
    /// </summary>
    protected ISharedStringsTable Sst
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.sst; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set { this.sst = value; }
    }

    List<IXf> xfList = null;
    /// <summary>
    /// Gets xf list. Excel file must be opened.
    /// </summary>
    protected List<IXf> XfList
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return this.xfList; }
    }

    /// <summary>
    /// Gets string from SharedStringTable by sstIndex.
    /// </summary>
    /// <param name="sstIndex">String index in table.</param>
    /// <returns>String.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public string GetSstString(uint sstIndex)
    {
      // Loads the table on first use. If InitSst finds no table, Sst is still null here.
      if (this.sst == null)
      {
        this.InitSst();
      }
      // The uint index is cast to int to match the table's int keys; an index not in the table
      // throws ArgumentException rather than returning null.
      int index = (int)sstIndex;
      if (this.sst.Strings.ContainsKey(index))
      {
        return this.sst.Strings[index];
      }
      else
      {
        throw new ArgumentException("Sst does not contains string.");
      }
    }

    /// <summary>
    /// Gets new format by index.
    /// </summary>
    /// <param name="format">Index of new format.</param>
    /// <returns>New format.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public string GetFormatFromList(uint format)
    {
      // Building the format list also builds the XF list; an index that is not in the list gives
      // an empty string, not an exception.
      if (this.formatList == null)
      {
        this.InitXfList();
      }
      if (this.FormatList.ContainsKey(format))
      {
        return this.FormatList[format];
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets CellFormat by xf index.
    /// </summary>
    /// <param name="xfIndex">Index of xf.</param>
    /// <returns>Format in <see cref="Devart.SytaTor.Excel.CellFormats"/>.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public CellFormats GetCellFormat(int xfIndex)
    {
      // The XF record at the given index gives a format index, which is cast straight to the
      // CellFormats enum; an index past the end throws from the list indexer.
      if (this.xfList == null)
      {
        this.InitXfList();
      }
      return (CellFormats)this.xfList[xfIndex].FormatIndex;
    }

    /// <summary>
    /// Reads next cell.
    /// </summary>
    /// <returns>Cell or null if there is nothing to read.</returns>
internal abstract Devart.SytaTor.Excel.Blank ReadNextCell();

    /// <summary>
    /// Begins reading of the sheet.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal virtual void BeginRead(SheetInfo sheet)
    {
      this.canRead = true;
    }

    /// <summary>
    /// Gets type for data cell
    /// </summary>
    /// <param name="format">Cell format.</param>
    /// <returns>Type or null.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public Type GetTypeByFormat(CellFormats format)
    {
      // The default enum value means no type is inferred, and the caller gets null.
      if (format == default(CellFormats))
      {
        return null;
      }
      else if (format == CellFormats.Text)
      {
        return typeof(string);
      }
      else if ((format == CellFormats.Int) || (format == CellFormats.PercentInt))
      {
        return typeof(int);
      }
      else if ((format == CellFormats.Decimal1) || (format == CellFormats.Decimal2) ||
        (format == CellFormats.Decimal3) || (format == CellFormats.Currency1) ||
        (format == CellFormats.Currency2) || (format == CellFormats.Currency3) ||
        (format == CellFormats.Currency4) || (format == CellFormats.Currency5) ||
        (format == CellFormats.Currency6) || (format == CellFormats.Currency7) ||
        (format == CellFormats.Currency8) || (format == CellFormats.Account1) ||
        (format == CellFormats.Account2) || (format == CellFormats.Account3) ||
        (format == CellFormats.Account4) || (format == CellFormats.PercentDecimal) ||
        (format == CellFormats.Scentific1) || (format == CellFormats.Scentific2) ||
        (format == CellFormats.Fraction1) || (format == CellFormats.Fraction2))
      {
        return typeof(double);
      }
      else if ((format == CellFormats.Time1) || (format == CellFormats.Time2) ||
        (format == CellFormats.Time3) || (format == CellFormats.Time4) ||
        (format == CellFormats.Time5) || (format == CellFormats.Time6) ||
        (format == CellFormats.Time7))
      {
        return typeof(TimeSpan);
      }
      else if ((format == CellFormats.DateTime) || (format == CellFormats.Date1) ||
        (format == CellFormats.Date2) || (format == CellFormats.Date3) ||
        (format == CellFormats.Date4))
      {
        return typeof(DateTime);
      }
      // The custom-format lookup reads formatList directly, so InitXfList must have run first,
      // through GetCellFormat or GetFormatFromList.
      if (this.formatList.ContainsKey((uint)format))
      {
        string formatStr = this.formatList[(uint)format];
        if (string.IsNullOrEmpty(formatStr) || formatStr.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
        {
          return null;
        }
        // Order matters: a format made only of number characters maps to double before the '#' or
        // '0' test runs. Example: "#,##0.00" gives double, while "0%" fails the character check
        // and, because it contains '0', gives null.
        if (this.CheckTextFormat(formatStr))
        {
          return typeof(double);
        }
        else if ((formatStr.IndexOf('#') >= 0) || (formatStr.IndexOf('0') >= 0))
        {
          return null;
        }
        else if (this.CheckDateFormat(formatStr))
        {
          return typeof(DateTime);
        }
        else
        {
          return null;
        }
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Initializes sheets list.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void InitSheets()
    {
      // Base version only creates the empty list; derived readers call it first and then fill it.
      this.sheets = new List<SheetInfo>();
    }

    /// <summary>
    /// Initializes xf and format lists.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void InitXfList()
    {
      // Both collections are replaced together, so GetFormatFromList's null check on formatList
      // also covers xfList.
      this.xfList = new List<IXf>();
      this.formatList = new Dictionary<uint, string>();
    }

    /// <summary>
    /// Initializes shared strings table.
    /// </summary>
protected abstract void InitSst();

    /// <summary>
    /// Ends reading.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void EndRead()
    {
      // After this, a derived ReadNextCell sees CanRead false and returns null until the next
      // BeginRead.
      this.canRead = false;
    }
    
    /// <summary>
    /// Checks whether format string holds only numeric text format characters.
    /// </summary>
    /// <param name="formatString">Format string.</param>
    /// <returns>True if format is numeric text format.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private bool CheckTextFormat(string formatString)
    {
      if (string.IsNullOrEmpty(formatString))
      {
        return false;
      }

      // Every character must be one of $ " , # space . 0; a single other character, such as '%' or
      // a letter, makes the result false.
      for (int i = 0; i < formatString.Length; i++)
      {
        if ((formatString[i] != '$') && (formatString[i] != '"') &&
          (formatString[i] != ',') && (formatString[i] != '#') &&
          (formatString[i] != ' ') && (formatString[i] != '.') &&
          (formatString[i] != '0'))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Checks whether format string holds date characters.
    /// </summary>
    /// <param name="formatString">Format string.</param>
    /// <returns>True if format is date format.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private bool CheckDateFormat(string formatString)
    {
      if (string.IsNullOrEmpty(formatString))
      {
        return false;
      }
      // Any Y, M or D in any case counts, even inside literal text; the first match returns true.
      for (int i = 0; i < formatString.Length; i++)
      {
        char chr = Char.ToUpper(formatString[i]);
        if ((chr == 'Y') || (chr == 'M') || (chr == 'D'))
        {
          return true;
        }

      }
      return false;
    }
  }
}
