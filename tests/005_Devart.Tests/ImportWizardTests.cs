using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataImportWizards;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Tests;
using Devart.Shell.Wizards;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraEditors;
using Xunit;

namespace Devart.SytaTor.DataExportImport.Tests
{
  public class ImportWizardTests
  {
    // Pumps the messages that the wizard's form loop would, until the condition holds (at most 10 s).
    private static void Wait(Func<bool> condition)
    {
      for (int wait = 0; wait < 200 && !condition(); wait++)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(50);
      }
    }

    // As the program opens it on a table, through the import service that 005's registration registers: the wizard opens,
    // the user picks the format and the file that the test writes (the CSV and text options pages with their text
    // preview, the Excel one with its sheets, the JSON one with its grid), and walks its pages (target table, format options, formats, mapping, mode, output to a
    // script file, errors) to the progress page, which runs the import.
    [Theory]
    [InlineData("csv")]
    [InlineData("xlsx")]
    [InlineData("json")]
    [InlineData("txt")]
    public void ImportWizardGoesFromItsFirstPageToTheProgressOnAFileAndRunsTheImport(string extension)
    {
      string folder = Path.Combine(Path.GetTempPath(), "import-wizard-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string file = Path.Combine(folder, "Items." + extension);
      string script = Path.Combine(folder, "Items.sql");
      using (new ProgramShell())
      {
        // The shell runs the [IocRegistration] exports of the edition's features; 005's is under "DataExport", which this
        // edition lacks, so it runs here as the shell would run it.
        new Devart.SytaTor.DataExport.IocModuleRegistration().Register(ServiceManager.Container);
        var service = ServiceManager.GetService<IDataImportService>();
        if (extension == "csv")
          File.WriteAllText(file, "Name,Amount\r\n\"a, \"\"quoted\"\"\",12.5\r\nplain,3\r\n");
        else if (extension == "txt")
          File.WriteAllText(file, "Name\tAmount\r\na, \"quoted\"\t12.5\r\nplain\t3\r\n");
        else if (extension == "json")
          File.WriteAllText(file, "[{\"Name\": \"a, \\\"quoted\\\"\", \"Amount\": 12.5}, {\"Name\": \"plain\", \"Amount\": 3}]");
        else
        {
          var rows = new DataTable("Items");
          rows.Columns.Add("Name", typeof(string));
          rows.Columns.Add("Amount", typeof(decimal));
          rows.Rows.Add("a, \"quoted\"", 12.5m);
          rows.Rows.Add("plain", 3m);
          var export = new DataExport.Excel2007.Excel2007Export();
          export.Options.SetDefaults();
          export.DataSource = rows;
          export.Execute(file);
        }
        var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
        var table = new SqlTable("Items", "Shop") { ConnectionSupport = connection };

        // The wizard asks for the licence: this evaluation has expired, so the activation dialog opens, and the user
        // closes it.
        int activationShown = 0;
        var closer = new Timer { Interval = 50 };
        closer.Tick += (s, e) =>
        {
          Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
          if (dialog != null)
          {
            activationShown++;
            dialog.Close();
          }
        };
        closer.Start();
        var wizard = (DataImportWizard2)service.ShowImportWizard(connection, "Shop", table);
        Application.DoEvents();
        var pages = new List<string>();
        try
        {
          var page = (WizardPage)wizard.CurrentPage;
          Assert.Equal("PageFileFormat", page.Id);
          Assert.True(WizardTests.Find<CategoryListView>(page).SelectItem(extension == "csv" ? "CSV" : extension == "json" ? "JSON" : extension == "txt" ? "Text" : DataExportImportSR.FileFormatPage_rbExcel_Text + " 2007"));
          page.Controls.Find("cbFileName", true).Single().Text = file;
          bool done = false;
          Exception error = null;
          wizard.ExecutionDone += (s, e) =>
          {
            done = true;
            error = e.Exception;
          };
          var form = Application.OpenForms.OfType<WizardForm>().Single();
          var next = (Button)form.Controls.Find("btNext", true).Single();
          while (page.Id != "PageErrorsOptions" && pages.Count < 20)
          {
            // The user presses Next; the form shows the next page. The options and mapping pages read the file in the
            // background, and the user waits for their preview.
            var previous = page;
            next.PerformClick();
            Wait(() => wizard.CurrentPage != previous && ((Control)wizard.CurrentPage).Parent != null && !wizard.IsNavigationLocked()
              && ((Control)wizard.CurrentPage).Enabled);
            page = (WizardPage)wizard.CurrentPage;
            pages.Add(page.Id);
            if (page.Id == "PageDataImportOptions" && (extension == "csv" || extension == "txt"))
            {
              // The file's first lines show in the preview; the user picks the delimiter (the comma, or in a text file
              // split by a delimiter, the tab).
              var preview = WizardTests.Find<TextPreviewControl>(page);
              Wait(() => preview.Lines != null && preview.Lines.Count > 0);
              Assert.Equal(extension == "csv" ? "Name,Amount" : "Name\tAmount", preview.Lines[0]);
              ((CheckEdit)page.Controls.Find("autoDetectCheck", true).Single()).Checked = false;
              ((CheckEdit)page.Controls.Find(extension == "csv" ? "commaCheck" : "tabCheck", true).Single()).Checked = true;
            }
            else if (page.Id == "PageDataImportOptions" && extension == "xlsx")
            {
              // The workbook's sheets show as tabs (the one sheet as the export named it).
              var sheets = WizardTests.Find<DevExpress.XtraTab.XtraTabControl>(page);
              Wait(() => sheets.TabPages.Count > 0);
              Assert.Equal(new[] { "Part 1" }, sheets.TabPages.Cast<TabPage>().Select(sheet => sheet.Text));
            }
            if (page.Id == "PageDataImportOutput")
            {
              ((CheckEdit)page.Controls.Find("rbSaveToFile", true).Single()).Checked = true;
              page.Controls.Find("edOutFile", true).Single().Text = script;
              // The user leaves the controls, which hands their values to the page's settings.
              page.ValidateChildren(ValidationConstraints.None);
            }
          }
          Assert.Equal(new[] { "PageDataImportSourceTarget", "PageDataImportOptions", "DataImportFormatsOptions", "DataImportMapping",
            "DmlType", "PageDataImportOutput", "PageErrorsOptions" }, pages);
          // The mapping page mapped the file's two columns onto the table's.
          Assert.Equal(2, wizard.DataImport.ColumnsCount);
          // The user presses Import (the Finish button): the form enters the progress page and runs the import.
          ((Button)form.Controls.Find("btFinish", true).Single()).PerformClick();
          Wait(() => done);
          Assert.Equal("PageProgress", ((WizardPage)wizard.CurrentPage).Id);
          Assert.True(done);
          // The script goes to the file named, and the import runs on the table's connection, which it opens first: no
          // server answers on that port, so the connection's error ends it, before a row is written.
          var options = (DataImportOptions)wizard.DataImport.Options;
          Assert.Equal(SynchronizeType.ToFile, options.SynchronizeType);
          Assert.Equal(script, options.SynchronizationFileName);
          Assert.IsType<Devart.Data.SqlServer.SqlException>(error);
          Assert.True(wizard.DataImport.WasError);
          Assert.Equal(0, wizard.DataImport.ImportedRecordsCount);
          Assert.NotEqual(0, activationShown);
        }
        finally
        {
          closer.Dispose();
          wizard.Dispose();
          Directory.Delete(folder, true);
        }
      }
    }
  }
}
