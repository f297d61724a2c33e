using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.SqlServer;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class ListenerTests
  {
    [Fact]
    public void ListenerWarnsOfDeleteWithoutWhereBeforeTheScriptRunsAndLetsAHarmlessOneRun()
    {
      using (var addIn = new AddIn())
      {
        addIn.Answer(ExecutionWarningsSR.DontExecute);
        var args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders;");
        Assert.True(args.CancelExecution);
        Assert.Contains(string.Format(ExecutionWarningsSR.DeleteWithoutWhere, "dbo.Orders", 2), addIn.Message);

        addIn.Answer(ExecutionWarningsSR.DontExecute);
        args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders WHERE Id = 1;");
        Assert.False(args.CancelExecution);
        Assert.Null(addIn.Message);
      }
    }

    /// <summary>
    /// A run of an open document that lasted 12 s (from NotificationsMinTime, 10 s) is notified in a window with the
    /// document's name; a click on its text brings the user back to that document (in SSMS, the host's document made
    /// active), while another one is active.
    /// </summary>
    [Fact]
    public void LongRunIsNotifiedInAWindowWhoseClickActivatesTheDocumentThatRan()
    {
      string folder = Path.Combine(Path.GetTempPath(), "listener-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string report = Path.Combine(folder, "long-report.sql"), other = Path.Combine(folder, "other.sql");
      File.WriteAllText(report, "SELECT * FROM dbo.Orders;");
      File.WriteAllText(other, "SELECT 1;");
      try
      {
        using (new AddIn(Ssms.QueryDocumentHost.Register))
        {
          Assert.True(ServiceManager.UIShell.OpenFile(report, null));
          Assert.True(ServiceManager.UIShell.OpenFile(other, null));
          IDocument document = ServiceManager.Documents.FindDocument(report);
          Assert.NotSame(document, ServiceManager.Documents.ActiveDocument);

          Label text = NotifiedLongRun(document, report);
          Assert.Contains(string.Format(ExecutionWarningsSR.ExecutionNotificationsTextDuration, "00:00:12"), text.Text);

          // The user clicks the text (a label has no PerformClick).
          typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(text, new object[] { EventArgs.Empty });
          Assert.Same(document, ServiceManager.Documents.ActiveDocument);
          text.FindForm().Close();
        }
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    /// <summary>A long run of a document closed since (the documents don't find it) is notified with its file.</summary>
    [Fact]
    public void LongRunOfADocumentNoLongerOpenIsNotifiedWithItsFile()
    {
      using (new AddIn())
      {
        string report = Path.Combine(Path.GetTempPath(), "closed-report.sql");
        Assert.Null(ServiceManager.Documents.FindDocument(report));
        NotifiedLongRun(null, report).FindForm().Close();
      }
    }

    /// <summary>Publishes a 12-second run of the file's query and gives the notification's text that names the file.</summary>
    private static Label NotifiedLongRun(IDocument document, string file)
    {
      ServiceManager.Events.GetEvent<QueryExecutedEvent>().Publish(document, new QueryExecutedEventArgs
      {
        QueryText = "SELECT * FROM dbo.Orders;", Moniker = file,
        ConnectionSupport = new SqlDataConnection("Data Source=localhost,1;Initial Catalog=Sales;Connect Timeout=1"),
        Status = ExecutionStatus.Succeeded, ExecutedOn = DateTime.Now.AddSeconds(-12), Duration = TimeSpan.FromSeconds(12)
      });
      Label text = null;
      for (int i = 0; i < 100 && text == null; i++)
      {
        Application.DoEvents();
        Thread.Sleep(50);
        text = Application.OpenForms.Cast<Form>().Where(f => f.Visible).SelectMany(AddIn.Controls).OfType<Label>().FirstOrDefault(l => l.Text.Contains(Path.GetFileName(file)));
      }
      Assert.NotNull(text);
      return text;
    }
  }
}
