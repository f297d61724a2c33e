/*
 * Checks the execution warning rules as the listener applies them. Each script is published
 * through QueryEditor.BeforeExecute with the user's answer preset to "Don't Execute", so a warning
 * shows as CancelExecution and its text stays in addIn.Message. The parser is also run directly,
 * to check that USE changes the database the rules see. The options page is then used to turn a
 * rule off for a connection category, and a category assignment on the server and database decides
 * which rules apply to a script.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Category;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class RuleTests
  {

    /// <summary>
    /// Each rule on a statement that triggers it and on one that doesn't, through the listener as the program
    /// runs it; the warning shown (null for none), with its table and line.
    /// </summary>
    [Theory]
    [InlineData("DELETE FROM dbo.Orders", "DeleteWithoutWhere", "dbo.Orders", 1)]
    [InlineData("DELETE FROM dbo.Orders WHERE Id = 1", null, null, 0)]
    [InlineData("DELETE o FROM dbo.Orders o INNER JOIN dbo.Customers c ON c.Id = o.CustomerId", null, null, 0)]
    [InlineData("DELETE FROM #Orders", null, null, 0)]
    [InlineData("UPDATE dbo.Orders SET Total = 0", "UpdateWithoutWhere", "dbo.Orders", 1)]
    [InlineData("UPDATE dbo.Orders SET Total = 0 WHERE Id = 1", null, null, 0)]
    [InlineData("UPDATE o SET Total = 0 FROM dbo.Orders AS o", "UpdateWithoutWhere", "dbo.Orders AS o", 1)]
    [InlineData("DROP TABLE Sales.dbo.Orders", "Drop", "Sales.dbo.Orders", 1)]
    [InlineData("DROP TABLE #Orders", null, null, 0)]
    [InlineData("TRUNCATE TABLE Sales.dbo.Orders", "Truncate", "Sales.dbo.Orders", 1)]
    [InlineData("SELECT * FROM dbo.Orders", null, null, 0)]
    [InlineData("IF @@ROWCOUNT > 0\r\nBEGIN\r\n  TRUNCATE TABLE dbo.Orders\r\nEND", "Truncate", "dbo.Orders", 3)]
    [InlineData("USE Archive", null, null, 0)]
    [InlineData("--nowarn\r\nDELETE FROM dbo.Orders\r\n--endnowarn", null, null, 0)]
    [InlineData("/* nowarn */ DELETE FROM dbo.Orders\r\n/* endnowarn */\r\nDELETE FROM dbo.Customers", "DeleteWithoutWhere", "dbo.Customers", 3)]
    public void RuleWarnsOfItsStatementOnly(string script, string warning, string target, int line)
    {
      using (var addIn = new AddIn())
      {
        // The resource named by warning is fetched by reflection and formatted with table and
        // 1-based line; for the IF case, TRUNCATE on the third line gives 3.
        string expected = warning == null ? null
          : string.Format((string)typeof(ExecutionWarningsSR).GetProperty(warning).GetValue(null), target, line);
        addIn.Answer(ExecutionWarningsSR.DontExecute);
        var args = QueryEditor.BeforeExecute(script);
        // The preset answer turns any warning into a cancel; with no warning, Message stays null.
        Assert.Equal(warning != null, args.CancelExecution);
        Assert.Equal(expected, addIn.Message);
      }
    }

    [Fact]
    public void UseSetsTheDatabaseTheRulesCheckAgainst()
    {
      using (new AddIn())
      {
        // No server is set; the database starts as "Sales".
        var args = new BeforeScriptExecuteEventArgs { Text = "USE [Archive]\r\nSELECT 1", ProviderId = Constants.SqlProviderId, Database = "Sales" };
        var options = (IExecutionWarningsOptions)ServiceManager.Options.GetOptionGroup("ExecutionWarningsOptions");
        var context = new ParsingContext(args, options, null);
        ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<IExecutionWarningsParser>().Parse(context);
        // The brackets of "[Archive]" are stripped.
        Assert.Equal("Archive", context.Database);
      }
    }

    [Fact]
    public void OptionsPageTurnsARuleOffForTheDatabasesOfACategory()
    {
      using (var addIn = new AddIn())
      {
        // A fresh id gives the page a row no other test has touched.
        var production = new Category(Guid.NewGuid(), "Production", CategoryShape.Rectangle, Color.Red);
        ServiceManager.GetService<ICategoryService>().GetCategoryProvider(Constants.SqlProviderId).Add(production);
        using (var page = new Devart.SytaTor.ExecutionWarnings.SqlServer.ExecutionWarningsAddinOptionPage())
        {
          page.LoadToControls();
          var rules = (DataTable)Controls(page).OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource;
          // One bool column per rule beside the category.
          Assert.Equal(new[] { "CategoryName", "SqlDelete", "SqlDrop", "SqlTruncate", "SqlUpdate" },
            rules.Columns.Cast<DataColumn>().Select(c => c.ColumnName).OrderBy(n => n));
          DataRow row = rules.Rows.Cast<DataRow>().Single(r => ((ICategory)r["CategoryName"]).Id == production.Id);
          // A new category starts with every rule on.
          Assert.True((bool)row["SqlDelete"]);
          row["SqlDelete"] = false;
          page.ApplyChanges();
        }
        var options = (IExecutionWarningsOptions)ServiceManager.Options.GetOptionGroup("ExecutionWarningsOptions");
        Assert.Equal(new[] { "SqlDrop", "SqlTruncate", "SqlUpdate" },
          options.GetActiveDefinitions(Constants.SqlProviderId, production.Id).Select(d => d.Name).OrderBy(n => n));
        // Guid.Empty, no category, keeps all four rules.
        Assert.Equal(4, options.GetActiveDefinitions(Constants.SqlProviderId, Guid.Empty).Count());

        // A script on a database of that category is not warned of a DELETE without WHERE; one on a database
        // of no category is (the user answers "Don't Execute").
        addIn.Answer(ExecutionWarningsSR.DontExecute);
        ServiceManager.Options.SetValue("ConnectionCategoriesOptions", "Assignments", "127.0.0.1/Sales=" + production.Id);
        Assert.False(QueryEditor.BeforeExecute("DELETE FROM dbo.Orders").CancelExecution);
        // USE moves the script to Archive, which has no category, so the DELETE rule applies again
        // and cancels the run.
        Assert.True(QueryEditor.BeforeExecute("USE Archive\r\nDELETE FROM dbo.Orders").CancelExecution);
      }
    }

    private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
    {
      // Walks depth-first, each control before its children.
      return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
    }
  }
}
