using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Tests;
using Devart.Shell.Wizards;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Wizards;
using DevExpress.XtraEditors;
using Xunit;

namespace Devart.SytaTor.DataExportImport.Tests
{
  public class WizardTests
  {
    internal static T Find<T>(Control parent) where T : Control
    {
      foreach (Control child in parent.Controls)
      {
        if (child is T found)
          return found;
        T inner = Find<T>(child);
        if (inner != null)
          return inner;
      }
      return null;
    }

    // The data editor's table keeps the schema its SQL Server reader gave (the provider's types of the columns).
    internal static void SetServerSchema(DataTable table, params SqlDbType[] types)
    {
      DataTable schema = new DataTableReader(table).GetSchemaTable();
      schema.Columns.Add("NonVersionedProviderType", typeof(int));
      schema.Columns.Add("DataTypeName", typeof(string));
      schema.Columns.Add("UdtAssemblyQualifiedName", typeof(string));
      for (int i = 0; i < types.Length; i++)
      {
        schema.Rows[i]["ProviderType"] = schema.Rows[i]["NonVersionedProviderType"] = (int)types[i];
        schema.Rows[i]["DataTypeName"] = types[i].ToString().ToLowerInvariant();
      }
      schema.AcceptChanges();
      Devart.SytaTor.Data.DataTableExtensions.GetInfo(table).Schema = schema;
    }

    // The export wizard's command-line editor shows the range's start and length alike: both in bold, as the attributes it
    // takes as input.
    [Fact]
    public void ExportCommandLineEditorShowsTheRangesStartAndLengthAlike()
    {
      var parameters = new global::DataExport.ConsoleMode.DataExportCommandLineParameters { Range = RangeType.Range, Start = 1, Length = 10 };
      var builder = new DataExport.CommadLineSettingsEditor.DataExportCmdEditorBuilder(null, parameters);
      var range = builder.BuildAttributes().Single(a => a.Key == "range");
      Assert.Equal(new[] { "start", "length" }, range.Children.Select(c => c.Key));
      Assert.All(range.Children, c => Assert.True(c.InputState));
    }

    // In the program's shell, opens the wizard as the data editor does, selects the format and walks the pages to the one
    // that is ready to execute (the user filling each page with fill, given a fresh folder); then, as the wizard's form
    // does on Next, enters the progress page and runs the export, pumping the messages that its form's loop would until
    // the export is done, goes on to the finish page and lets check read the folder.
    private static async Task ExportThroughWizard(string format, Action<WizardPage, string> fill, Action<string> check)
    {
      string folder = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      using (new ProgramShell())
      {
        try
        {
          await ExportThroughWizard(format, page => fill(page, folder));
          check(folder);
        }
        finally
        {
          Directory.Delete(folder, true);
        }
      }
    }

    private static async Task ExportThroughWizard(string format, Action<WizardPage> fill)
    {
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Amount", typeof(decimal));
      table.Rows.Add("a, \"quoted\"", 12.5m);
      table.Rows.Add("plain", 3m);
      SetServerSchema(table, SqlDbType.NVarChar, SqlDbType.Decimal);

      // As the data editor opens it (DataTableEditorControl): the wizard of the connection's provider, with the grid's
      // view and table as its source (no server answers on that port: the export reads only the table).
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
      // The shell runs the export's registration in an edition with the "DataExport" feature, which this one lacks.
      new DataExport.IocModuleRegistration().Register(ServiceManager.Container);
      var wizard = (DataExportWizard)ServiceManager.GetContainer(connection.Provider).Resolve<IWizard>("DataExportWizard");
      wizard.SetProperty("ConnectionSupport", connection);
      wizard.SetProperty("WizardPropertyTableName", "Items");
      wizard.SetProperty("WizardPropertyDataSource", table);
      var view = new DevExpress.XtraGrid.Views.Grid.GridView();
      view.PopulateColumns(table);
      wizard.SetProperty("WizardPropertyGridView", view);
      wizard.IsModal = false;
      wizard.Execute();
      Application.DoEvents();
      try
      {
        var page = (WizardPage)wizard.CurrentPage;
        Assert.Equal(DataExportPageIds.FileFormatPageId, page.Id);
        Assert.True(Find<CategoryListView>(page).SelectItem(format));
        int steps = 0;
        while ((wizard.Steps & UISequenceSteps.ReadyToExecute) == 0 && steps++ < 20)
        {
          await wizard.NextPage();
          var current = (WizardPage)wizard.CurrentPage;
          if (current.Id == DataExportPageIds.ExportColumnsPageId)
          {
            // The page reads the columns in the background; the user waits for the list.
            for (int wait = 0; wait < 100 && wizard.GetMappingState() != ColumnLoadMode.Loaded; wait++)
            {
              Application.DoEvents();
              System.Threading.Thread.Sleep(50);
            }
            Assert.Equal(ColumnLoadMode.Loaded, wizard.GetMappingState());
          }
          fill(current);
        }
        Assert.Equal(DataExportPageIds.ErrorsOptionsPageId, ((WizardPage)wizard.CurrentPage).Id);
        await wizard.NextPage();
        Assert.Equal(DataExportPageIds.ProgressPageId, ((WizardPage)wizard.CurrentPage).Id);
        bool done = false;
        Exception error = null;
        wizard.ExecutionDone += (s, e) =>
        {
          done = true;
          error = e.Exception;
        };
        // The export asks for the licence first: this evaluation has expired, so the activation dialog opens, and the
        // user closes it.
        bool activationShown = false;
        var closer = new Timer { Interval = 50 };
        closer.Tick += (s, e) =>
        {
          Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
          if (dialog != null)
          {
            activationShown = true;
            dialog.Close();
          }
        };
        closer.Start();
        wizard.DoExecute();
        closer.Dispose();
        for (int wait = 0; wait < 200 && !done; wait++)
        {
          Application.DoEvents();
          System.Threading.Thread.Sleep(50);
        }
        Assert.True(activationShown);
        Assert.True(done);
        Assert.Null(error);
        Assert.False(wizard.Aborted);
        Assert.Equal(WizardResultState.None, wizard.Result.State & WizardResultState.Failed);
        // Next, once the export is done, goes on to the finish page.
        await wizard.NextPage();
        Assert.Equal(DataExportPageIds.FinishPageId, ((WizardPage)wizard.CurrentPage).Id);
      }
      finally
      {
        wizard.Dispose();
      }
    }

    // CSV: the format, CSV options, columns, output and error pages (the grid's table needs no table page).
    [Fact]
    public async Task ExportWizardGoesFromItsFirstPageToTheFinishOnATableAndWritesTheFile()
    {
      await ExportThroughWizard("CSV", (page, folder) =>
      {
        if (page.Id == DataExportPageIds.ExportColumnsPageId)
          ((TextEdit)page.Controls.Find("edBoolean", true).Single()).Text = "yes;no";
        if (page.Id == DataExportPageIds.CSVOptionsPageId)
        {
          // The user asks for a header and comma-separated values quoted with '"'.
          ((CheckEdit)page.Controls.Find("chShowTableHeader", true).Single()).Checked = true;
          ((CheckEdit)page.Controls.Find("rbComma", true).Single()).Checked = true;
          page.Controls.Find("edQuoteString", true).Single().Text = "\"";
        }
        if (page.Id == DataExportPageIds.OutputOptionsPageId)
        {
          // The user names the folder and the file on the output page.
          page.Controls.Find("edFolder", true).Single().Text = folder;
          page.Controls.Find("edFileName", true).Single().Text = "Items.csv";
        }
      }, folder =>
      {
        string[] lines = File.ReadAllLines(Path.Combine(folder, "Items.csv"));
        Assert.Equal(3, lines.Length);
        Assert.Equal("Name,Amount", lines[0]);
        Assert.Contains("\"a, \"\"quoted\"\"\"", lines[1]);
      });
    }

    // HTML: the table page (where the file is named) and the options page of the formats with colours and fonts.
    [Fact]
    public async Task ExportWizardWritesHtmlThroughItsTableAndGraphicsOptionsPages()
    {
      bool optionsShown = false;
      await ExportThroughWizard("HTML", (page, folder) =>
      {
        if (page.Id == DataExportPageIds.TableSelectPageId)
          page.Controls.Find("cbFileName", true).Single().Text = Path.Combine(folder, "Items.html");
        optionsShown |= page.Id == DataExportPageIds.HtmlOptionsPageId;
      }, folder =>
      {
        Assert.True(optionsShown);
        string html = File.ReadAllText(Path.Combine(folder, "Items.html"));
        Assert.Contains("Amount", html);
        Assert.Contains("plain", html);
      });
    }

    // DBF: the DBF options page, saved where the system code page (UTF-8 under Mono) is not among the page's encodings,
    // so none is selected.
    [Fact]
    public async Task ExportWizardWritesDbfThroughItsOptionsPageWhenNoEncodingIsSelected()
    {
      bool optionsShown = false;
      await ExportThroughWizard("DBF", (page, folder) =>
      {
        if (page.Id == DataExportPageIds.TableSelectPageId)
          page.Controls.Find("cbFileName", true).Single().Text = Path.Combine(folder, "Items.dbf");
        optionsShown |= page.Id == DataExportPageIds.DBFOptionsPageId;
      }, folder =>
      {
        Assert.True(optionsShown);
        byte[] dbf = File.ReadAllBytes(Path.Combine(folder, "Items.dbf"));
        // The header's record count (bytes 4 to 7) holds the table's two rows.
        Assert.Equal(2, BitConverter.ToInt32(dbf, 4));
      });
    }

    // Excel: the print options page of a user in the United States, who types a page header, leaves the page (its
    // state saved as Next saves it), comes back (its state loaded as Back loads it) and clears the header.
    [Fact]
    public async Task ExportWizardWritesExcelWithoutThePageHeaderTheUserCleared()
    {
      var culture = ServiceManager.OriginalCulture;
      ServiceManager.OriginalCulture = new System.Globalization.CultureInfo("en-US");
      try
      {
        await ExportThroughWizard("MS Excel", (page, folder) =>
        {
          if (page.Id == DataExportPageIds.TableSelectPageId)
            page.Controls.Find("cbFileName", true).Single().Text = Path.Combine(folder, "Items.xls");
          if (page.Id == DataExportPageIds.GridPageId)
          {
            TextEdit header = (TextEdit)page.Controls.Find("edHeader", true).Single();
            header.Text = "OldHeader";
            page.SaveState();
            page.LoadState();
            Assert.Equal("OldHeader", header.Text);
            header.Text = string.Empty;
          }
        }, folder =>
        {
          string xls = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder, "Items.xls")));
          Assert.Contains("plain", xls);
          Assert.DoesNotContain("OldHeader", xls);
        });
      }
      finally
      {
        ServiceManager.OriginalCulture = culture;
      }
    }
  }
}
