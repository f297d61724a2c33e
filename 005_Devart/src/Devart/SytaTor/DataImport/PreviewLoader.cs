/*
 * Loads a bounded preview of an import file on a background thread. LoadPreviewDataAsync cancels
 * any running worker and starts a new BackgroundWorker, whose DoWork calls the subclass's
 * LoadPreviewData, under the ExecutionSync lock when one is set. Progress and completion are
 * forwarded through the loader's own events only when they come from the current worker. An
 * exception stored with RegisterError is raised through Error and folded into the completion
 * arguments. Subclasses poll LoadPreviewCancelCallback to stop early; the text loader keeps up to
 * 50 lines, and the XML loader keeps up to 1,048,576 characters plus the element names found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using ErrorsRes = Devart.Shell.ErrorsRes;

namespace Devart.SytaTor.DataImport
{
  internal abstract class PreviewLoader : IDisposable
  {
    #region Fields/Constructors
    /// <summary>
    /// The worker of the latest load; it is replaced on every start and cleared on dispose, and
    /// every read or change of it is made under syncExecution.
    /// </summary>
    protected BackgroundWorker worker;
    private Exception error;
    /// <summary>
    /// Optional lock object set through ExecutionSync; when it is non-null, each LoadPreviewData
    /// run holds it, so loaders sharing one object never load at the same time.
    /// </summary>
    private object syncObject;
    /// <summary>
    /// Serializes starting, cancelling and disposing with the forwarding of worker events, so a
    /// handler never sees a worker that is being swapped.
    /// </summary>
    private readonly object syncExecution = new object();
    #endregion

    #region Abstracts

    /// <summary>
    /// Runs on the worker thread; its return value becomes the completion Result unless an error is
    /// recorded, and an exception thrown here reaches completion as its Error.
    /// </summary>
    public abstract object LoadPreviewData();

    #endregion

    #region Dispose

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only managed cleanup is done: the worker is asked to cancel and then dropped, so its later
    /// events fail the sender check and are not forwarded, while the completed handler still
    /// disposes it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
        return;

      lock (syncExecution)
      {
        if (worker != null)
        {
          CancelLoadPreviewAsync();
          worker = null;
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// True only while the current worker is running; false before the first load and after
    /// dispose.
    /// </summary>
    public bool IsBusy
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        lock (syncExecution)
          return worker != null && worker.IsBusy;
      }
    }

    /// <summary>
    /// DoWork reads this without a lock, so a change takes effect on the next load, not the one
    /// already running.
    /// </summary>
    public object ExecutionSync
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return syncObject; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { syncObject = value; }
    }

    #endregion

    #region Events

    private ProgressChangedEventHandler fProgressChanged;
    public event ProgressChangedEventHandler ProgressChanged
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        // Lock-free add: it re-reads the field and retries Delegate.Combine until no other thread
        // changed the field between the read and the CompareExchange; each add and remove below
        // follows the same loop.
        ProgressChangedEventHandler getVal = fProgressChanged;
        ProgressChangedEventHandler setVal;
        do
        {
          setVal = getVal;
          ProgressChangedEventHandler newVal = (ProgressChangedEventHandler)Delegate.Combine(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<ProgressChangedEventHandler>(
            ref fProgressChanged,
            newVal,
            setVal
            );
        }
        while (getVal != setVal);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        ProgressChangedEventHandler getVal = fProgressChanged;
        ProgressChangedEventHandler setVal;
        do
        {
          setVal = getVal;
          ProgressChangedEventHandler newVal = (ProgressChangedEventHandler)Delegate.Remove(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<ProgressChangedEventHandler>(
            ref fProgressChanged,
            newVal,
            setVal
            );
        }
        while (getVal != setVal);
      }
    }

    private EventHandler<System.IO.ErrorEventArgs> fError;
    /// <summary>
    /// Raised before PreviewLoaderCompleted, and only when LoadPreviewData recorded an exception
    /// with RegisterError.
    /// </summary>
    public event EventHandler<System.IO.ErrorEventArgs> Error
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        EventHandler<System.IO.ErrorEventArgs> getVal = fError;
        EventHandler<System.IO.ErrorEventArgs> setVal;
        do
        {
          setVal = getVal;
          EventHandler<System.IO.ErrorEventArgs> newVal = (EventHandler<System.IO.ErrorEventArgs>)Delegate.Combine(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<EventHandler<System.IO.ErrorEventArgs>>(ref fError, newVal, setVal);
        }
        while (getVal != setVal);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        EventHandler<System.IO.ErrorEventArgs> getVal = fError;
        EventHandler<System.IO.ErrorEventArgs> setVal;
        do
        {
          setVal = getVal;
          EventHandler<System.IO.ErrorEventArgs> newVal = (EventHandler<System.IO.ErrorEventArgs>)Delegate.Remove(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<EventHandler<System.IO.ErrorEventArgs>>(ref fError, newVal, setVal);
        }
        while (getVal != setVal);
      }
    }

    private RunWorkerCompletedEventHandler fPreviewLoaderCompleted;
    /// <summary>
    /// Raised once for each load that finishes on the current worker; Result is null whenever an
    /// error exists.
    /// </summary>
    public event RunWorkerCompletedEventHandler PreviewLoaderCompleted
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        RunWorkerCompletedEventHandler getVal = fPreviewLoaderCompleted;
        RunWorkerCompletedEventHandler setVal;
        do
        {
          setVal = getVal;
          RunWorkerCompletedEventHandler newVal = (RunWorkerCompletedEventHandler)Delegate.Combine(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref fPreviewLoaderCompleted, newVal, setVal);
        }
        while (getVal != setVal);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        RunWorkerCompletedEventHandler getVal = fPreviewLoaderCompleted;
        RunWorkerCompletedEventHandler setVal;
        do
        {
          setVal = getVal;
          RunWorkerCompletedEventHandler newVal = (RunWorkerCompletedEventHandler)Delegate.Remove(setVal, value);
          getVal = System.Threading.Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref fPreviewLoaderCompleted, newVal, setVal);
        }
        while (getVal != setVal);
      }
    }
    #endregion

    #region Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadPreviewDataAsync()
    {
      lock (syncExecution)
      {
        // Any running worker is told to cancel and dropped; its completion then takes the stale
        // branch, which only disposes it.
        if (worker != null)
        {
          CancelLoadPreviewAsync();
          worker = null;
        }
      }

      lock (syncExecution)
      {
        // The previous load's error is cleared so it cannot be reported against this run.
        error = null;
        // BackgroundWorker raises ProgressChanged and RunWorkerCompleted on the synchronization
        // context captured by RunWorkerAsync, which is the UI thread when this is called from a
        // form.
        worker = new BackgroundWorker();
        worker.DoWork += worker_DoWork;
        worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        worker.ProgressChanged += worker_ProgressChanged;
        // Both flags are required: ReportProgress and CancelAsync throw InvalidOperationException
        // when their flag is off.
        worker.WorkerReportsProgress = true;
        worker.WorkerSupportsCancellation = true;

        worker.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Only requests cancellation, which takes effect when LoadPreviewData next polls
    /// LoadPreviewCancelCallback; it does nothing when no worker is running.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CancelLoadPreviewAsync()
    {
      lock (syncExecution)
      {
        if ((worker != null) && worker.IsBusy)
          worker.CancelAsync();
      }
    }

    /// <summary>
    /// Stored rather than thrown so the completion handler can report it on the UI side; it is
    /// cleared when a new load starts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RegisterError(Exception ex)
    {
      error = ex;
    }

    /// <summary>
    /// Reports CancellationPending of the current worker into args.Cancel; once the worker has been
    /// dropped by dispose, it reports false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void LoadPreviewCancelCallback(CancelEventArgs args)
    {
      lock (syncExecution)
      {
        if (worker != null)
          args.Cancel = worker.CancellationPending;
        else
          args.Cancel = false;
      }
    }

    #endregion

    #region Worker-threading procedures

    /// <summary>
    /// Unhooking the three handlers stops a finished or replaced worker from calling back into this
    /// loader.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisposeWorker(BackgroundWorker worker)
    {
      worker.DoWork -= worker_DoWork;
      worker.RunWorkerCompleted -= worker_RunWorkerCompleted;
      worker.ProgressChanged -= worker_ProgressChanged;
      worker.CancelAsync();
      worker.Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void worker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Exceptions thrown by LoadPreviewData are caught by BackgroundWorker and appear as e.Error
      // in the completion handler.
      if (syncObject != null)
      {
        lock (syncObject)
          e.Result = LoadPreviewData();
      }
      else
      { e.Result = LoadPreviewData(); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      lock (syncExecution)
      {
        // Progress from a worker that has already been replaced is dropped.
        if (worker == sender && fProgressChanged != null)
          fProgressChanged(this, e);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // The handlers run inside the syncExecution lock; Monitor is re-entrant, so a handler on the
      // same thread may start a new load, but other threads calling the loader wait until the
      // handlers return.
      lock (syncExecution)
      {
        if (sender == worker)
        {
          DisposeWorker(worker);

          if (error != null && fError != null)
            fError(this, new System.IO.ErrorEventArgs(error));

          // A thrown exception wins over a registered one. For example, the text loader catches a
          // read failure, registers it and returns null: e.Error is null, so err is the registered
          // exception, Error fires, and completion carries it with Result null.
          Exception err = e.Error ?? error;
          RunWorkerCompletedEventArgs eArgs = new RunWorkerCompletedEventArgs(
            err == null ? e.Result : null, err, e.Cancelled);
          if (fPreviewLoaderCompleted != null)
            fPreviewLoaderCompleted(this, eArgs);
        }
        else
        {
          // The sender is a worker that was replaced, so it is only cleaned up, and no event is
          // raised.
          DisposeWorker((BackgroundWorker)sender);
        }
      }
    }
    #endregion
  }

  #region TextPreviewLoader
  internal class TextPreviewLoader : PreviewLoader
  {
    #region Fields, Constructors
    private TextImportOptions options;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TextPreviewLoader(IOptionGroup options)
    {
      // The cast throws InvalidCastException unless the options are TextImportOptions.
      this.options = (TextImportOptions)options;
    }
    #endregion

    /// <summary>
    /// Validation runs outside the try, so its MessageException is thrown out of DoWork and arrives
    /// as e.Error; read failures inside the try are registered instead, and null is returned.
    /// </summary>
    public override object LoadPreviewData()
    {
      CheckFile(options.FileName, false);

      IList<string> strings = null;
      try
      {
        // FileShare.ReadWrite lets the preview open a file that another process still has open for
        // writing.
        using (FileStream fs = new FileStream(options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (StreamReader sr = new StreamReader(fs, options.Encoding))
        {
          // HeaderPosition is treated as 1-based; a value of 0 gives -1, which matches no line
          // index, so no header line is forced into the result.
          strings = ReadLines(sr, options.HeaderPosition - 1, options.SkipLinesCount,
            options.ImportEvenLinesOnly, LoadPreviewCancelCallback);
        }
      }
      catch (Exception ex)
      {
        RegisterError(ex);
        return null;
      }

      return strings;
    }

    /// <summary>
    /// Validates the path, then opens the file to prove it can be read; when getEncoding is true,
    /// it returns the encoding detected from the file bytes, and otherwise null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Encoding CheckFile(string fileName, bool getEncoding)
    {
      // ValidatePath takes the name by ref, so the name opened next is the one it returns.
      CheckValidatePathResult(ref fileName);
      return CheckFileInternal(fileName, getEncoding);
    }

    /// <summary>
    /// Turns four ValidatePath outcomes into a MessageException with localized text; any other
    /// result returns normally.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CheckValidatePathResult(ref string fileName)
    {
      ValidatePathResult result = FileUtils.ValidatePath(
        ref fileName, null, ValidatePathOptions.ThrowErrorChecks, null);

      if (result == ValidatePathResult.FileNotExists)
      {
        throw new MessageException(string.Format(CultureInfo.CurrentCulture,
          ErrorsRes.FileNotExists, fileName));
      }
      if (result == ValidatePathResult.PathNotFound)
      {
        throw new MessageException(string.Format(CultureInfo.CurrentCulture,
          ErrorsRes.FolderNotExists, Path.GetDirectoryName(fileName)));
      }
      if (result == ValidatePathResult.InvalidFileName)
      {
        throw new MessageException(string.Format(
          CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters,
          FileUtils.GetInvalidCharsString(false)));
      }
      if (result == ValidatePathResult.InvalidPath)
      {
        throw new MessageException(string.Format(
          CultureInfo.CurrentCulture, ErrorsRes.InvalidFolderName,
          FileUtils.GetInvalidCharsString(true)));
      }
    }

    /// <summary>
    /// IOException, which includes file-not-found, and the argument and access exceptions are each
    /// rewrapped as MessageException with the same message; other exception types propagate as they
    /// are, and the finally block closes the stream in every case.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Encoding CheckFileInternal(string fileName, bool getEncoding)
    {
      FileStream sourceStream = null;
      Encoding encoding = null;
      try
      {
        sourceStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        if (getEncoding)
        {
          encoding = FileUtils.GetEncoding(sourceStream);
        }
      }
      catch (IOException iex)
      {
        throw new MessageException(iex.Message, iex);
      }
      catch (ArgumentException argEx)
      {
        throw new MessageException(argEx.Message, argEx);
      }
      catch (UnauthorizedAccessException uaex)
      {
        throw new MessageException(uaex.Message, uaex);
      }
      finally
      {
        if (sourceStream != null)
          sourceStream.Close();
      }
      return encoding;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static IList<string> ReadLines(StreamReader sr, int headerPosition,
      int skipLinesCount, bool importEvenLinesOnly, Action<CancelEventArgs> cancelCallback)
    {
      int i = 0;
      IList<string> strings = new List<string>(50);
      CancelEventArgs args = new CancelEventArgs();
      TextLineReader textReader = new TextLineReader();
      while (strings.Count < 50)
      {
        if (cancelCallback != null)
          cancelCallback(args);
        // DoWork never sets e.Cancel, so a cancelled preview completes with a null Result and
        // Cancelled false.
        if (args.Cancel)
          return null;

        string str = null;
        try
        {
          str = textReader.ReadLine(sr);
        }
        catch (Devart.Shell.LimitExceededException)
        {
          // An over-long line raises a preview-specific message; LoadPreviewData catches it and
          // registers it as the load's error.
          throw new MessageException(DataExportImportSR.ImportFileHasLongLinesForPreview);
        }

        if (str == null)
          break;
        // The header check comes first, so the header line is kept even if it lies inside the
        // skipped lines or on an odd offset.
        if (i == headerPosition)
          strings.Add(str);
        else if (i >= skipLinesCount)
        {
          if (!importEvenLinesOnly || ((i - skipLinesCount) % 2 == 0))
            strings.Add(str);
        }
        i++;
      }
      return strings;
    }
  }
  #endregion

  #region XmlPreviewLoader
  internal class XmlPreviewLoader : PreviewLoader
  {
    #region Fields, Constructors
    private XmlImportOptions options;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public XmlPreviewLoader(IOptionGroup options)
    {
      this.options = (XmlImportOptions)options;
    }
    #endregion

    /// <summary>
    /// Returns a three-item array: the raw text, the element names counted as tables, and the most
    /// frequent of those names. Open and read failures are not caught here and reach completion as
    /// e.Error.
    /// </summary>
    public override object LoadPreviewData()
    {
      TextPreviewLoader.CheckFile(options.FileName, false);

      Action<CancelEventArgs> cancelCallback = LoadPreviewCancelCallback;
      using (FileStream fs = new FileStream(options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (StreamReader sr = new StreamReader(fs, options.Encoding))
      {
        // read content
        string content = ReadContent(sr, cancelCallback);

        // Read tables and fields info
        string[] tables = null;
        string mainTable = null;
        try
        {
          tables = BuildTablesTreeInternal(sr.BaseStream, out mainTable);
        }
        catch (XmlException)
        {
          // Once this error is registered, completion sets Result to null, so a malformed document
          // shows only the XmlPreviewError message and none of its text.
          RegisterError(new MessageException(DataExportImportSR.XmlPreviewError));
        }

        return new object[] { content, tables, mainTable };
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Encoding GetXmlEncoding(string fileName)
    {
      TextPreviewLoader.CheckValidatePathResult(ref fileName);

      // DTDs are parsed, but with no XmlResolver no external resource is fetched; CheckCharacters
      // false lets characters that are invalid in XML pass through.
      XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, CheckCharacters = false, DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
      using (XmlReader xtr = XmlReader.Create(fileName, settings))
      {
        try
        {
          // Only the first node is checked; if the file has no XML declaration, or it has no
          // encoding attribute, the code falls back to detecting the encoding from the bytes.
          if (xtr.Read() && xtr.NodeType == XmlNodeType.XmlDeclaration && xtr.HasAttributes)
          {
            string encoding = xtr.GetAttribute("encoding");
            if (!string.IsNullOrEmpty(encoding))
            {
              try
              {
                // Encoding.GetEncoding throws ArgumentException for an unknown name, which is
                // rewrapped below.
                return Encoding.GetEncoding(encoding);
              }
              catch (ArgumentException argEx)
              {
                throw new MessageException(argEx.Message, argEx);
              }
            }
          }
        }
        catch (XmlException xmlex)
        {
          throw new MessageException(xmlex.Message, xmlex);
        }
      }

      return TextPreviewLoader.CheckFileInternal(fileName, true);
    }

    /// <summary>
    /// Reads 1024-character chunks until end of stream or until 1,048,576 characters are held. For
    /// example, with 1,048,000 characters already held, a full chunk adds only 576 more. On cancel,
    /// it returns null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string ReadContent(StreamReader sr, Action<CancelEventArgs> cancelCallback)
    {
      const int capacity = 1024;
      const int contentLength = 1048576;
      char[] chunk = new char[capacity];
      StringBuilder contentBuilder = new StringBuilder(capacity);

      CancelEventArgs args = new CancelEventArgs();
      while (!sr.EndOfStream && (contentBuilder.Length < contentLength))
      {
        if (cancelCallback != null)
          cancelCallback(args);
        if (args.Cancel)
          return null;

        int c = sr.Read(chunk, 0, chunk.Length);
        for (int i = 0; (i < c) && (contentBuilder.Length < contentLength); i++)
          contentBuilder.Append(chunk[i]);
      }

      return contentBuilder.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string[] BuildTablesTreeInternal(Stream stream, out string mainTable)
    {
      //It's recommended to set stream position to zero explicitly
      //(To avoid "Reader needs to be positioned on a node" error message)
      stream.Position = 0;

      // Counts how often element names appear as containers. An element with attributes is counted
      // at once. A non-empty element without attributes is held in curHead and counted only if the
      // next node is another element, so leaf elements holding text are not counted, and neither
      // are empty elements without attributes.
      XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, CheckCharacters = false, DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
      XmlReader xtr = XmlReader.Create(stream, settings);
      Dictionary<string, int> tables = new Dictionary<string, int>(10);

      int count = 0;
      string curHead = string.Empty;

      // Scanning stops after 255 elements, so on large files only the names near the start are
      // counted.
      while (xtr.Read() && (count < 255))
      {
        if (xtr.NodeType == XmlNodeType.Element)
        {
          if (curHead.Length > 0)
          {
            IncorrementXmlReaderCount(curHead, tables);
            curHead = string.Empty;
          }
          string attrValue = string.Empty;
          if (xtr.HasAttributes)
            attrValue = xtr.Name;
          else
            if (!xtr.IsEmptyElement)
              curHead = xtr.Name;

          if (!string.IsNullOrEmpty(attrValue))
          {
            IncorrementXmlReaderCount(attrValue, tables);
          }
          count++;
        }
        else
        {
          curHead = string.Empty;
        }
      }

      // The element with the highest count becomes mainTable, and it stays null when nothing was
      // counted. For <rows><row><a>1</a></row><row><b>2</b></row></rows>, rows counts 1, row
      // counts 2, and a and b count nothing, so mainTable is row; a later name needs a strictly
      // greater count to replace the current one.
      mainTable = null;
      int maxCount = 0;
      foreach (KeyValuePair<string, int> pair in tables)
      {
        if (pair.Value > maxCount)
        {
          mainTable = pair.Key;
          maxCount = pair.Value;
        }
      }

      // The names are returned in the dictionary's key order, not sorted by count.
      string[] result = new string[tables.Count];
      tables.Keys.CopyTo(result, 0);

      return result;
    }

    /// <summary>
    /// Adds the name with a count of 1, or raises its existing count by one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void IncorrementXmlReaderCount(string name, Dictionary<string, int> tables)
    {
      if (tables.ContainsKey(name))
        tables[name]++;
      else
        tables.Add(name, 1);
    }
  }
  #endregion
}
