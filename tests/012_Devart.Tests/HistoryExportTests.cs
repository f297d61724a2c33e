using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public partial class HistoryTests
  {
    [Fact]
    public void WindowExportsItsListToCsv()
    {
      string file = Path.Combine(Path.GetTempPath(), "history-" + Guid.NewGuid().ToString("N") + ".csv");
      using (new AddIn())
      {
        IToolWindow window = OpenWindow(out _);
        // The user clicks Export to CSV, names the file in the save dialog and saves.
        var saver = new Timer { Interval = 100 };
        saver.Tick += (s, e) =>
        {
          Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
          if (dialog == null)
            return;
          saver.Stop();
          All(dialog).OfType<ComboBox>().Single(c => c.Text == "").Text = file;
          All(dialog).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
        };
        saver.Start();
        All(window.HostedControl).OfType<DevExpress.XtraEditors.SimpleButton>().Single(b => b.Name == "btExportToCsv").PerformClick();
        saver.Dispose();

        // The header names the window's columns, and each row its query and server, parted by commas.
        string[] lines = File.ReadAllLines(file);
        Assert.Equal("Status,QueryText,Size,ExecutedOn,Duration,File,Server,User", lines[0]);
        Assert.Equal(new[] { "SELECT * FROM dbo.Customers|shop", "SELECT * FROM dbo.Orders|shop" },
          lines.Skip(1).Select(line => line.Split(',')).Select(fields => fields[1] + "|" + fields[6]).OrderBy(text => text));
      }
      File.Delete(file);
    }
  }
}
