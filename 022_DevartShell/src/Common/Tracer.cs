/*
 * Writes the application's diagnostic log through System.Diagnostics.Trace, gated by one
 * TraceSwitch named "General". The static constructor fixes the log path and keeps the configured
 * switch level as a floor that later settings cannot lower. Configure, from the registry, an
 * option group or explicit values, sets the level and adds or removes the file listener, which
 * exists only at level Error or above. Close writes a closing line, closes Trace and, unless
 * DeleteAppLogFile turned it off, deletes the log through TraceLogDeleter. GetState and
 * Configure(MarshalByRefObject) hand the level and listener between callers.
 */
namespace Devart.Shell.Common
{
  using System;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Text;
  using System.Threading;
  using Devart.Shell.Common.ObjectSerializer;
  using Devart.Shell.Common.Utils;
  using Microsoft.Win32;

  public static class Tracer
  {
    private static readonly TraceSwitch traceSwitch;
    /// <summary>
    /// Level read from the application configuration when the switch was created. TraceLevel runs
    /// Off 0, Error 1, Warning 2, Info 3, Verbose 4, so with a floor of Warning a requested Error
    /// stays Warning.
    /// </summary>
    private static readonly TraceLevel buildTraceLevel;
    private static readonly string logFolder;
    private static readonly string baseLogName;
    private static readonly string logFilePath;
    /// <summary>
    /// Thread that ran the static constructor; lines written from it omit the thread id column.
    /// </summary>
    private static readonly int mainThreadId;

    private static bool isLogClosed = false;
    /// <summary>
    /// The file listener, opened here or received through Configure(MarshalByRefObject); null while
    /// the level is Off or the file could not be opened.
    /// </summary>
    private static TextWriterTraceListener listener;
    /// <summary>
    /// Deletes the log file on Close unless NeedDelete is cleared; set to null once
    /// Configure(MarshalByRefObject) takes a listener from elsewhere, after which nothing is
    /// deleted.
    /// </summary>
    private static TraceLogDeleter traceLogDeleter;

    static Tracer()
    {
      mainThreadId = Thread.CurrentThread.ManagedThreadId;

      traceSwitch = new TraceSwitch("General", "Entire application switch");
      buildTraceLevel = traceSwitch.Level;
      // AutoFlush pushes every write to the listeners at once rather than waiting for Close.
      System.Diagnostics.Trace.AutoFlush = true;

      Process currentProcess = Process.GetCurrentProcess();
      baseLogName = Path.GetFileNameWithoutExtension(currentProcess.MainModule.FileName);
      ProductInfoAttribute ac = null;
      // Uses the first loaded assembly that carries ProductInfoAttribute, skipping assemblies
      // whose attributes cannot be loaded.
      foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
      {
        try
        {
          ac = Attribute.GetCustomAttribute(a, typeof(ProductInfoAttribute)) as ProductInfoAttribute;
        }
        catch (FileNotFoundException)
        {
          // An assembly of the host (the Visual Studio SDK's) whose attributes need WPF, which Mono lacks.
          continue;
        }
        if (ac != null)
          break;
      }

      logFolder = ac == null ? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) : ac.ConfigFolderPath;
      // The name is the executable name plus a timestamp, the process id and the application
      // domain id, e.g. name_yyyy-MM-dd_HH-mm-ss_4120_1.log. Processes and domains therefore get
      // separate files. The ids go into the DateTime format string, where digits are copied
      // unchanged.
      logFilePath = Path.Combine(logFolder, baseLogName + DateTime.Now.ToString(string.Format("_yyyy-MM-dd_HH-mm-ss_{0}_{1}", currentProcess.Id, AppDomain.CurrentDomain.Id)) + ".log");
      // A new deleter starts with NeedDelete true.
      traceLogDeleter = new TraceLogDeleter(logFilePath);
    }

    public static string BaseLogName
    {
      get { return baseLogName; }
    }

    public static string LogFilePath
    {
      get { return logFilePath; }
    }

    public static string LogFolder
    {
      get { return logFolder; }
    }

    public static TraceLevel Level
    {
      get { return traceSwitch.Level; }
    }

    public static bool DeleteLogAfterExit
    {
      // False once Configure(MarshalByRefObject) has discarded the deleter.
      get { return traceLogDeleter == null ? false : traceLogDeleter.NeedDelete; }
    }

    /// <summary>
    /// Calls to this empty method are removed from code compiled without the TEST symbol.
    /// </summary>
    [Conditional("TEST")]
    public static void CheckPoint(string testId, string operation, string result)
    {
    }

    /// <summary>
    /// Written only at Verbose; any failure while writing is swallowed so the caller never sees it.
    /// </summary>
    public static void WriteLine(string message)
    {
      try
      {
        if (traceSwitch.TraceVerbose)
          System.Diagnostics.Trace.WriteLine(message);
      }
      catch
      { }
    }

    public static void WriteStartLine()
    {
      try
      {
        if (traceSwitch.TraceInfo)
          System.Diagnostics.Trace.WriteLine(string.Format("Logging started at {0}", DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat)));
      }
      catch
      { }
    }

    /// <summary>
    /// Resets the indent so the closing line starts at the left margin.
    /// </summary>
    public static void WriteFinishLine()
    {
      if (traceSwitch.TraceInfo)
      {
        System.Diagnostics.Trace.IndentLevel = 0;
        try
        {
          System.Diagnostics.Trace.WriteLine(string.Format("Logging finished at {0}", DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat)));
          System.Diagnostics.Trace.Write("\n");
        }
        catch
        { }
      }
    }

    /// <summary>
    /// Calls compile away unless TRACE is defined where they are made.
    /// </summary>
    [Conditional("TRACE")]
    public static void WriteException(System.Exception e)
    {
      if (traceSwitch.TraceError)
      {
        try
        {
          if (e == null)
          {
            System.Diagnostics.Trace.WriteLine("An exception was thrown");
            return;
          }

          int indentLevel = System.Diagnostics.Trace.IndentLevel;

          // Walks the InnerException chain; each pass adds four indent levels, so every inner
          // exception prints deeper than the one that wrapped it. The saved level is restored
          // after the loop.
          while (e != null)
          {
            System.Diagnostics.Trace.WriteLine("Exception: ");
            System.Diagnostics.Trace.Indent();
            System.Diagnostics.Trace.WriteLine("Type = " + e.GetType().ToString());
            System.Diagnostics.Trace.WriteLine("Message = " + e.Message);
            System.Diagnostics.Trace.WriteLine("Source = " + e.Source);
            System.Diagnostics.Trace.WriteLine("StackTrace = ");
            System.Diagnostics.Trace.Indent();
            if (e.StackTrace != null)
            {
              foreach (string s in e.StackTrace.Split('\n'))
              {
                System.Diagnostics.Trace.WriteLine(s.TrimStart());
              }
            }
            System.Diagnostics.Trace.Indent();
            System.Diagnostics.Trace.Indent();

            e = e.InnerException;
          }

          System.Diagnostics.Trace.IndentLevel = indentLevel;
        }
        catch
        { }
      }
    }

    [Conditional("TRACE")]
    public static void WriteInfoLine(string message)
    {
      if (traceSwitch.TraceInfo)
      {
        try
        {
          // Main-thread lines read "time | info | message"; other threads insert their managed
          // thread id after the time.
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "info", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "info", message));
        }
        catch
        { }
      }
    }

    [Conditional("TRACE")]
    public static void WriteInfoLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceInfo)
      {
        try
        {
          // The format is applied inside the try, so a bad format string or argument list is
          // swallowed and nothing is written.
          string message = String.Format(messageFormat, args);
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "info", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "info", message));
        }
        catch
        { }
      }
    }

    /// <summary>
    /// Same layout as WriteInfoLine with "warning", written at Warning and above.
    /// </summary>
    [Conditional("TRACE")]
    public static void WriteWarningLine(string message)
    {
      if (traceSwitch.TraceWarning)
      {
        try
        {
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "warning", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "warning", message));
        }
        catch
        { }
      }
    }

    [Conditional("TRACE")]
    public static void WriteWarningLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceWarning)
      {
        try
        {
          string message = String.Format(messageFormat, args);
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "warning", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "warning", message));
        }
        catch
        { }
      }
    }

    /// <summary>
    /// Same layout with "error", written whenever the switch is not Off.
    /// </summary>
    [Conditional("TRACE")]
    public static void WriteErrorLine(string message)
    {
      if (traceSwitch.TraceError)
      {
        try
        {
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "error", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "error", message));
        }
        catch
        { }
      }
    }

    [Conditional("TRACE")]
    public static void WriteErrorLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceError)
      {
        try
        {
          string message = String.Format(messageFormat, args);
          int id = Thread.CurrentThread.ManagedThreadId;
          if (id == mainThreadId)
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2}", DateTime.Now, "error", message));
          else
            System.Diagnostics.Trace.WriteLine(string.Format("{0} | {1} | {2} | {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, "error", message));
        }
        catch
        { }
      }
    }

    [Conditional("TRACE")]
    public static void Close()
    {
      // The flag makes Close run once. Trace.Close closes every registered listener; the deleter
      // then removes the file if NeedDelete is still true.
      if (!isLogClosed)
      {
        WriteFinishLine();
        System.Diagnostics.Trace.Close();
        isLogClosed = true;
        if (traceLogDeleter != null)
          traceLogDeleter.Dispose();
      }
    }

    public static MarshalByRefObject GetState()
    {
      // Packs the current level and listener into a MarshalByRefObject for
      // Configure(MarshalByRefObject).
      return new TraceState(traceSwitch.Level, listener);
    }

    public static void Configure(MarshalByRefObject obj)
    {
      TraceState traceState = obj as TraceState;

      // Any other object, including null, is rejected with ArgumentException.
      if (traceState == null)
        throw new ArgumentException();

      traceSwitch.Level = traceState.TraceLevel;

      // Ensure that traceSwitch is at least at the level
      // this should be set in the build configuration.
      if (traceSwitch.Level < Tracer.buildTraceLevel)
        traceSwitch.Level = Tracer.buildTraceLevel;

      // Closes and detaches the file listener opened on this side before taking the received one.
      if (listener != null)
      {
        listener.Flush();
        listener.Close();
        System.Diagnostics.Trace.Listeners.Remove(listener);
        listener = null;
      }

      // Disposing deletes this side's log file if NeedDelete is true; with the deleter gone, later
      // DeleteAppLogFile settings change nothing.
      if (traceLogDeleter != null)
        traceLogDeleter.Dispose();
      traceLogDeleter = null;
      // The received listener is attached only when the adjusted level is at least Error.
      if (traceSwitch.TraceError)
      {
        listener = traceState.TextWriterTraceListener;
        if (listener != null)
          System.Diagnostics.Trace.Listeners.Add(listener);
      }
    }

    public static void Configure(string registryRoot)
    {
      RegistryKey regKey = null;
      try
      {
        // registryRoot is joined directly, so it must end with a backslash; failure to open the
        // key is treated like a missing key.
        regKey = Registry.CurrentUser.OpenSubKey(registryRoot + @"Options\Shell");
      }
      catch (Exception)
      {
      }

      TraceLevel defaultTraceLevel = TraceLevel.Error;
      // With no key, the level is Error and log deletion stays on.
      if (regKey == null)
      {
        // Set trace level by default
        InitializeTraceLevel(defaultTraceLevel);
        InitializeDeleteAppLogFile(true);
      }
      else
      {
        try
        {
          IObjectStorage registryStorage = new RegistryStorage(regKey);

          object curLevel = registryStorage["TraceLevel"];
          TraceLevel traceLevel = TraceLevel.Off;
          // A stored Off, an unparsable value or a missing value all fall back to Error, so
          // registry values never turn the log off; the build floor still applies afterwards.
          if (curLevel != null && Enum.TryParse<TraceLevel>(curLevel.ToString(), out traceLevel))
            InitializeTraceLevel(traceLevel == TraceLevel.Off ? defaultTraceLevel : traceLevel);
          else
            InitializeTraceLevel(defaultTraceLevel);

          object curDeleteAppLogFile = registryStorage["DeleteAppLogFile"];
          bool deleteLogFile = true;
          // DeleteAppLogFile stays true unless the stored value parses as a boolean.
          if (curDeleteAppLogFile != null && bool.TryParse(curDeleteAppLogFile.ToString(), out deleteLogFile))
            InitializeDeleteAppLogFile(deleteLogFile);
          else
            InitializeDeleteAppLogFile(true);
        }
        catch (Exception)
        {
        }
        regKey.Close();
      }

      // Follows later edits of the options: directly if the option service exists, otherwise once
      // ServiceManagerServiceCreated sees it created.
      IOptionService options = ServiceManager.TryGetService<IOptionService>();
      if (options == null)
        ServiceManager.ServiceCreated += ServiceManagerServiceCreated;
      else
        options.OptionsChanged += OptionsChanged;
    }

    public static void Configure(IOptionGroup optionGroup)
    {
      // Reads the same value names, "TraceLevel" and "DeleteAppLogFile", as the registry path.
      Configure(optionGroup.GetValue<TraceLevel>("TraceLevel"), optionGroup.GetValue<bool>("DeleteAppLogFile"));
    }

    public static void Configure(TraceLevel traceLevel, bool needDeleteLogFile)
    {
      InitializeTraceLevel(traceLevel);
      InitializeDeleteAppLogFile(needDeleteLogFile);
    }

    private static void InitializeDeleteAppLogFile(bool needDeleteLogFile)
    {
      if (traceLogDeleter != null)
        traceLogDeleter.NeedDelete = needDeleteLogFile;
    }

    private static void InitializeTraceLevel(TraceLevel curTraceLevel)
    {
      traceSwitch.Level = curTraceLevel;

      // Ensure that traceSwitch is at least at the level
      // this should be set in the build configuration.
      if (traceSwitch.Level < Tracer.buildTraceLevel)
        traceSwitch.Level = Tracer.buildTraceLevel;

      // Error and above need the file listener, opened at most once in append mode; FileShare.Read
      // lets others read the log while it is written.
      if (traceSwitch.TraceError)
      {
        // Add a listener
        if (listener == null)
        {
          try
          {
            listener = new TextWriterTraceListener(new StreamWriter(new FileStream(Tracer.logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read), Encoding.UTF8));
            System.Diagnostics.Trace.Listeners.Add(listener);
          }
          catch (IOException ex)
          {
            // Sharing violation
            if (Utils.WinUtils.GetHResultCode(ex.HResult) == 32)
              throw;
            // Reached for IO errors other than the sharing violation (code 32), which is rethrown;
            // the level stays set but no file is written.
            listener = null;
          }
        }
      }
      else
      {
        // Remove listener
        if (listener != null)
        {
          // At Off the listener is flushed, closed and detached; a later level of Error or above
          // reopens the file in append mode.
          listener.Flush();
          listener.Close();
          System.Diagnostics.Trace.Listeners.Remove(listener);
          listener = null;
        }
      }
    }

    private static void OptionsChanged(object sender, OptionsChangedEventArgs e)
    {
      // Only changes to the "Shell" group reconfigure tracing.
      if (e.OptionGroupId == "Shell")
        Configure(e.OptionGroup);
    }

    private static void ServiceManagerServiceCreated(Guid serviceid, object service)
    {
      if (serviceid == typeof(IOptionService).GUID)
      {
        ServiceManager.Options.OptionsChanged += OptionsChanged;
        // Unsubscribes after the first match so OptionsChanged is attached once.
        ServiceManager.ServiceCreated -= ServiceManagerServiceCreated;
      }
    }

    /// <summary>
    /// Carries the level and listener as a MarshalByRefObject; GetState creates it and
    /// Configure(MarshalByRefObject) unpacks it.
    /// </summary>
    private sealed class TraceState : MarshalByRefObject
    {
      public TraceState(TraceLevel traceLevel, TextWriterTraceListener textWriterTraceListener)
      {
        this.TraceLevel = traceLevel;
        this.TextWriterTraceListener = textWriterTraceListener;
      }

      public TraceLevel TraceLevel
      {
        get;
        private set;
      }

      public TextWriterTraceListener TextWriterTraceListener
      {
        get;
        private set;
      }
    }

    private sealed class TraceLogDeleter : IDisposable
    {
      private readonly string logFile;

      /// <summary>
      /// Set through InitializeDeleteAppLogFile; cleared after a delete attempt.
      /// </summary>
      public bool NeedDelete { get; set; }

      public TraceLogDeleter(string logFile)
      {
        this.logFile = logFile;
        this.NeedDelete = true;
      }

      public void Dispose()
      {
        this.Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The finalizer also deletes, so the file can be removed when the deleter is finalized
      /// without Close.
      /// </summary>
      ~TraceLogDeleter()
      {
        this.Dispose(false);
      }

      private void Dispose(bool disposing)
      {
        // Read-only is cleared first since File.Delete refuses read-only files; failures are
        // ignored and NeedDelete is reset anyway, so each deleter tries once.
        if (this.NeedDelete && !string.IsNullOrEmpty(this.logFile) && File.Exists(this.logFile))
        {
          try
          {
            FileUtils.ClearReadOnlyAttribute(this.logFile);
            File.Delete(this.logFile);
          }
          catch
          {
          }
          this.NeedDelete = false;
        }
      }
    }
  }
}
