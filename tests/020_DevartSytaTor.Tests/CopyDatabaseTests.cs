using System;
using System.Collections.Generic;
using Devart.Data.SqlServer;
using System.Threading;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Tests;
using Devart.SytaTor.SchemaTools.CopyDatabase;
using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;
using Devart.SytaTor.SqlServer;
using Xunit;

namespace Devart.SytaTor.SchemaTools.Tests
{
  public class CopyDatabaseTests
  {
    // A port nothing listens on, and a short timeout.
    private const string DeadServer = "Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=none";

    /// <summary>Where the copy sends the errors that don't stop it.</summary>
    private sealed class Errors : IExport
    {
      public readonly List<string> Messages = new List<string>();

      public void ReportError(CopyDatabaseItemModel source, ErrorCategory errorCategory, string errorMessage)
      {
        Messages.Add(errorMessage);
      }
    }

    /// <summary>The export options a copy is given (the program's option groups hold these two among theirs).</summary>
    public sealed class ExportOptions : SimpleOptionGroup
    {
      public ExportOptions()
      {
        AddOption("ErrorHandlingMode", ErrorHandlingMode.StopOnError);
        AddOption("ScriptCreateDatabase", false);
      }
    }

    /// <summary>
    /// A copy from a server that doesn't answer ends on connecting, with the provider's error, before any script is
    /// made; the copier works on its own copy of the options, with errors ignored and the database's creation scripted.
    /// </summary>
    [Fact]
    public void CopyFromAServerThatDoesNotAnswerFailsOnConnecting()
    {
      using (new ProgramShell())
      {
        ExportOptions options = new ExportOptions();
        DatabaseCopier copier = new DatabaseCopier(options, new SqlDataConnection(DeadServer), new SqlDataConnection(DeadServer));
        List<int> progress = new List<int>();
        Errors errors = new Errors();

        Task copy = copier.ExecuteAsync(CancellationToken.None, new Progress<int>(progress.Add), errors,
          new CopyDatabaseItemModel { SourceDatabase = "Shop", TargetDatabase = "Shop_copy" });

        AggregateException failure = Assert.Throws<AggregateException>(() => copy.Wait());
        Assert.IsAssignableFrom<SqlException>(failure.InnerException);
        Assert.Empty(progress);
        Assert.Empty(errors.Messages);
        Assert.Equal(ErrorHandlingMode.StopOnError, options.GetValue("ErrorHandlingMode"));
      }
    }
  }
}
