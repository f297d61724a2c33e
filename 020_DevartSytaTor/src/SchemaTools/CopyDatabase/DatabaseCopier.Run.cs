using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
  /// <summary>
  /// The copy itself: the source database's script (its schema, and its data when asked, under the target's name, with
  /// the statement that creates the database) made by the source provider's Generate Script export, then run on the
  /// target server by its provider's Execute Script (Restore). Progress goes from 0 to 50 while exporting and to 100
  /// while executing (the callers report the end themselves); errors that don't stop the copy go to the reporter.
  /// </summary>
  internal partial class DatabaseCopier
  {
    private void RunCopy(CancellationToken cancellationToken, IProgress<int> progress, IExport reporter, CopyDatabaseItemModel settings)
    {
      CopyErrorProvider errorProvider = new CopyErrorProvider(reporter, settings);
      if (!source.IsOpen)
        source.Open();
      if (!target.IsOpen)
        target.Open();

      // Copies run side by side on one copier: each export gets its own options with its target's name.
      IOptionGroup exportOptions = (IOptionGroup)options.Clone();
      if (exportOptions.IsOptionSupported("TargetDatabaseName"))
        exportOptions.SetValue("TargetDatabaseName", settings.TargetDatabase);

      SchemaExport export = ServiceManager.GetContainer(source.Provider).Resolve<SchemaExport>();
      export.ConnectionSupport = source;
      export.SchemaExportTemplate = new SchemaExportTemplate
      {
        Provider = source.Provider,
        Database = settings.SourceDatabase,
        Options = exportOptions,
        Mode = SchemaExport.CalculateMode(true, settings.IncludeData),
        ExportAll = true
      };
      StringWriter script = new StringWriter();
      export.CustomTextWriter = script;
      export.Error += (sender, e) =>
      {
        errorProvider.AddError(ErrorCategory.Error, SchemaExport.FormatErrorMessage(e, true), null, null);
        e.DialogResult = ErrorAction.Continue;
      };
      export.ExecuteAsync(cancellationToken, new Progress<SchemaExportProgressEventArgs>(e => progress.Report(e.GlobalProgress / 2)))
        .GetAwaiter().GetResult();
      cancellationToken.ThrowIfCancellationRequested();

      Restore restore = ServiceManager.GetContainer(target.Provider).Resolve<Restore>();
      restore.ConnectionSupport = target;
      restore.Reader = new StringReader(script.ToString());
      restore.DropDbIfExists = settings.DropTargetDatabase;
      restore.ErrorProvider = errorProvider;
      Exception failure = null;
      restore.Failed += (sender, e) => failure = e.Exception;
      restore.Progress += (sender, e) => progress.Report(50 + (int)(e.Progress / 2));
      using (cancellationToken.Register(restore.Cancel))
        restore.Start(true);
      if (failure != null)
        ExceptionDispatchInfo.Capture(failure).Throw();
      cancellationToken.ThrowIfCancellationRequested();
    }
  }
}
