using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Devart.Shell;
using EnvDTE80;

namespace Devart.SytaTor.Integration
{
  /// <summary>The package's trace, written before the add-in's shell (and its own trace) runs.</summary>
  public sealed class Log
  {
    private readonly string source;

    public Log(string source)
    {
      this.source = source;
    }

    public void TraceInformation(string message) => Trace.TraceInformation(source + ": " + message);

    public void TraceException(Exception exception) => Trace.TraceError(source + ": " + exception);
  }

  public static class IntegrationUtil
  {
    public static Log CreateLog() => new Log(typeof(IntegrationUtil).Assembly.GetName().Name);
  }

  /// <summary>
  /// Loads the add-in's assemblies from its own folder, which the host doesn't search, while the package lives.
  /// </summary>
  public sealed class AssemblyResolver : IDisposable
  {
    private readonly Log log;
    private readonly string folder = Path.GetDirectoryName(typeof(AssemblyResolver).Assembly.Location);
    private bool disposed;

    public AssemblyResolver(Log log)
    {
      this.log = log;
      AppDomain.CurrentDomain.AssemblyResolve += Resolve;
    }

    private Assembly Resolve(object sender, ResolveEventArgs args)
    {
      string path = Path.Combine(folder, new AssemblyName(args.Name).Name + ".dll");
      if (!File.Exists(path))
        return null;
      log.TraceInformation("Resolved " + args.Name + " from " + path);
      return Assembly.LoadFrom(path);
    }

    public void Dispose()
    {
      if (disposed)
        return;
      disposed = true;
      AppDomain.CurrentDomain.AssemblyResolve -= Resolve;
    }
  }

  /// <summary>Reports an error of the package: through the add-in's shell once it runs, to the log before.</summary>
  public static class ErrorReportHelper
  {
    public static void ProcessErrorReport(Exception exception, Log log, DTE2 dte)
    {
      if (ServiceManager.IsServiceRegistered<IShell>())
        ServiceManager.HandleException(dte, exception);
      else
        log.TraceException(exception);
    }
  }
}
