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
  public class DocumentHistoryTests : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "history-tests-" + Guid.NewGuid().ToString("N"));
    private readonly AddIn addIn;
    private readonly string database;

    /// <summary>
    /// The add-in, which restores and collects the document history as it starts (the DocumentHistory feature of the
    /// host's edition), with the user's folder of its own; the host's windows, documents and restore provider from the
    /// stand-ins.
    /// </summary>
    public DocumentHistoryTests()
    {
      Directory.CreateDirectory(folder);
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
      addIn = new AddIn(QueryDocumentHost.Register);
      database = Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.User), "docsessions.db");
    }

    public void Dispose()
    {
      addIn.Dispose();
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

    // Two deleted documents and one closed in its tab, brought back together, leave the session lent by no one; so does a
    // deletion brought back after that.
    [Fact]
    public void SessionWhoseDeletedAndClosedDocumentsAreBroughtBackIsNoLongerLent()
    {
      string[] files = new[] { "a.sql", "b.sql", "c.sql" }.Select(f => Path.Combine(folder, f)).ToArray();
      foreach (string file in files)
      {
        File.WriteAllText(file, "select 1");
        ServiceManager.Documents.CreateDocument(file, null, Guid.Empty, false, null, null, null);
      }
      ServiceManager.GetService<IDocumentHistoryService>().Backup();
      ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(files[2]), SaveOptions.NoSave);
      ServiceManager.GetService<IDocumentSessionService>().CreateCurrentSession();

      SessionViewModel first = new SessionServiceViewModel().Sessions.Single(s => !s.IsCurrentSession);
      foreach (DocumentViewModel file in first.Files.ToList())
        first.DeleteDocument.Execute(file);
      first.CancelDeleteDocuments.Execute(null);
      Assert.Equal(3, first.Files.Count());
      Assert.False(first.SessionInfo.IsLended);
      first.DeleteDocument.Execute(first.Files.First());
      first.CancelDeleteDocuments.Execute(null);
      Assert.False(first.SessionInfo.IsLended);
    }

    [Fact]
    public void StoredContentOfASavedDocumentWhoseFileIsGoneIsKept()
    {
      string a = Path.Combine(folder, "a.sql");
      File.WriteAllText(a, "select 1");
      // Its state read while the file was there: unmodified and saved; then the file goes.
      var info = new DocumentInfo(ObjectId.NewObjectId())
      {
        Restorable = (QueryDocument)ServiceManager.Documents.CreateDocument(a, null, Guid.Empty, false, null, null, null)
      };
      File.Delete(a);

      using (var history = new SessionsDatabase(DatabaseAccess.ReadWrite))
      {
        history.SaveContent(info);
        using (Stream stored = history.OpenFile(info.DocumentId))
        {
          Assert.NotNull(stored);
          Assert.Equal("select 1", new StreamReader(stored).ReadToEnd());
        }
      }
    }

    [Fact]
    public void SessionKeptAtCloseIsListedWithItsDocumentOpenAgainWhenTheAddInStartsAgain()
    {
      string report = Path.Combine(folder, "report.sql"), cleanup = Path.Combine(folder, "cleanup.sql");
      File.WriteAllText(report, "select 1");
      File.WriteAllText(cleanup, "delete from t");
      Assert.True(ServiceManager.UIShell.OpenFile(report, null));
      Assert.True(ServiceManager.UIShell.OpenFile(cleanup, null));
      // Closing one keeps the session with the other.
      Assert.True(ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(cleanup), SaveOptions.NoSave));

      addIn.Restart();
      SessionViewModel listed = Assert.Single(new SessionServiceViewModel().Sessions);
      Assert.True(listed.IsCurrentSession);
      Assert.Equal(new[] { "report.sql" }, listed.Files.Select(f => f.ShortTitle));
      Assert.Equal("select 1", ((QueryDocument)ServiceManager.Documents.FindDocument(report)).Text);
    }

    /// <summary>
    /// The Recently Closed Documents menu (RecentTabs) as the host updates and runs it: one disabled entry while no
    /// document is closed, then the closed scripts' titles, the last closed first; the chosen one opens again.
    /// </summary>
    [Fact]
    public void RecentTabsListsTheClosedScriptsLastClosedFirstAndOpensTheChosenOneAgain()
    {
      var command = (IListCommand)ServiceManager.Commands.FindCommand("RecentTabs", "DocumentSession");
      ServiceManager.Commands.UpdateCommand(command, null, null);
      Assert.Equal(new[] { ShellSR.NoClosedDocuments }, command.Items.Select(i => i.Text));
      Assert.False(command.Enabled);

      string first = Path.Combine(folder, "first.sql"), second = Path.Combine(folder, "second.sql");
      File.WriteAllText(first, "select 1");
      File.WriteAllText(second, "select 2");
      Assert.True(ServiceManager.UIShell.OpenFile(first, null));
      Assert.True(ServiceManager.UIShell.OpenFile(second, null));
      ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(first), SaveOptions.NoSave);
      ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(second), SaveOptions.NoSave);

      ServiceManager.Commands.UpdateCommand(command, null, null);
      Assert.Equal(new[] { second, first }, command.Items.Select(i => i.Text));
      Assert.True(command.Enabled);
      command.SelectedIndex = 1;
      ServiceManager.Commands.InvokeCommand(command, null, null);
      Assert.Equal("select 1", ((QueryDocument)ServiceManager.Documents.FindDocument(first)).Text);
    }

    [Fact]
    public void SessionDatabaseThatIsNoLiteDbFileIsRefusedAsTheAddInStarts()
    {
      // A database file of another kind (SQLite's header, then empty pages).
      byte[] other = new byte[16384];
      System.Text.Encoding.ASCII.GetBytes("SQLite format 3\0").CopyTo(other, 0);
      File.WriteAllBytes(database, other);
      addIn.Answer("OK");
      var error = Assert.Throws<OperationCanceledException>(() => addIn.Restart());
      Assert.Equal("File is not a valid LiteDB database format or contains a invalid password.", error.Message);
      Assert.Equal(error.Message, addIn.Message);

      // The refused file gone, the history opens again from another thread: the failed opening let go of its lock.
      File.Delete(database);
      Assert.True(System.Threading.Tasks.Task.Run(() => new SessionsDatabase(DatabaseAccess.Read).Dispose()).Wait(10000));
    }
  }
}
