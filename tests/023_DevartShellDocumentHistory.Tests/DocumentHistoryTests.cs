using System;
using System.IO;
using System.Linq;
using Devart.Shell.DocumentHistory.ViewModel;
using Devart.SytaTor.Tests;
using LiteDB;
using Ssms;
using Xunit;

// The tests share the shell's static service manager: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devart.Shell.DocumentHistory.Tests
{
  /// <summary>
  /// The shell's user folder of this run, where the history keeps its database (in a path fixed on first use); removed
  /// after the tests.
  /// </summary>
  public sealed class UserFolder : IDisposable
  {
    public static readonly string Name = "history-tests-" + Guid.NewGuid().ToString("N");

    public string Path { get; set; }

    public void Dispose()
    {
      if (Path != null && Directory.Exists(Path))
        Directory.Delete(Path, true);
    }
  }

  public class DocumentHistoryTests : IClassFixture<UserFolder>, IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "history-tests-" + Guid.NewGuid().ToString("N"));
    private readonly AddIn addIn;
    private readonly string database;

    /// <summary>
    /// The add-in, which collects the document history (the DocumentHistory feature of the host's edition), with the
    /// user's folder of this run; the host's windows, documents and restore provider from the stand-ins.
    /// </summary>
    public DocumentHistoryTests(UserFolder userFolder)
    {
      Directory.CreateDirectory(folder);
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
      addIn = new AddIn(() =>
      {
        ServiceManager.Shell.InitParameters.ConfigFolderName = UserFolder.Name;
        QueryDocumentHost.Register();
      });
      userFolder.Path = ServiceManager.Shell.GetDirectory(ShellDirectoryType.User);
      database = Path.Combine(userFolder.Path, "docsessions.db");
      if (File.Exists(database))
        File.Delete(database);
    }

    public void Dispose()
    {
      addIn.Dispose();
      if (File.Exists(database))
        File.Delete(database);
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
      Directory.Delete(folder, true);
    }

    [Fact]
    public void SessionKeepsTwoDocumentsThatAreListedRestoredDeletedAndUndeleted()
    {
      string a = Path.Combine(folder, "a.sql"), b = Path.Combine(folder, "b.sql");
      File.WriteAllText(a, "select 1");
      File.WriteAllText(b, "select 2");
      var documentA = (QueryDocument)ServiceManager.Documents.CreateDocument(a, null, Guid.Empty, false, null, null, null);
      ServiceManager.Documents.CreateDocument(b, null, Guid.Empty, false, null, null, null);
      documentA.Text = "select 10";

      // The backup makes the current session with the open documents; the edited one's text is stored.
      ServiceManager.GetService<IDocumentHistoryService>().Backup();
      var sessions = ServiceManager.GetService<IDocumentSessionService>();
      var panel = new SessionServiceViewModel();
      SessionViewModel listed = Assert.Single(panel.Sessions);
      Assert.True(listed.IsCurrentSession);
      Assert.Equal(new[] { "a.sql*", "b.sql" }, listed.Files.Select(f => f.ShortTitle).OrderBy(t => t));

      // A new session closes the documents of the first one, which stays in the list.
      sessions.CreateCurrentSession();
      Assert.Equal(0, ServiceManager.Documents.Count);
      SessionViewModel first = panel.Sessions.Single(s => s.SessionInfo == listed.SessionInfo);
      Assert.False(first.IsCurrentSession);

      DocumentViewModel restore = first.Files.Single(f => f.Document.FileName == a);
      first.RestoreDocument.Execute(restore);
      Assert.Equal("select 10", ((QueryDocument)ServiceManager.Documents.FindDocument(a)).Text);

      DocumentViewModel delete = first.Files.Single(f => f.Document.FileName == b);
      Assert.True(first.DeleteDocument.CanExecute(delete));
      first.DeleteDocument.Execute(delete);
      Assert.Equal(new[] { a }, first.Files.Select(f => f.Document.FileName));
      Assert.True(first.CancelDeleteDocuments.CanExecute(null));
      first.CancelDeleteDocuments.Execute(null);
      Assert.Equal(new[] { a, b }, first.Files.Select(f => f.Document.FileName).OrderBy(f => f));
      Assert.False(first.HasDeletedFiles);
    }

    [Fact]
    public void SessionDatabaseThatIsNoLiteDbFileIsRefused()
    {
      // A database file of another kind (SQLite's header, then empty pages).
      Directory.CreateDirectory(Path.GetDirectoryName(database));
      byte[] other = new byte[16384];
      System.Text.Encoding.ASCII.GetBytes("SQLite format 3\0").CopyTo(other, 0);
      File.WriteAllBytes(database, other);
      addIn.Answer("OK");
      var error = Assert.Throws<OperationCanceledException>(() => ServiceManager.GetService<IDocumentSessionService>());
      Assert.Equal("File is not a valid LiteDB database format or contains a invalid password.", error.Message);
      Assert.Equal(error.Message, addIn.Message);
    }
  }
}
