/*
 * Tests that drive the SQL Server CRUD script generator, its template validator, its general
 * options page and the snapshot mapper through the shell's service container. Each test instance
 * starts its own AddIn shell and a fresh temp folder, registers the name converter, and disposes
 * both afterward. Customer builds an in-memory table model, Build runs CrudDirector over it, and
 * Normalize evens out line endings so the script can be matched as plain text. Option changes go
 * through the "CRUD" option group before the next Build, either directly or through the options
 * page and a shell restart. Snapshot tests save models through a named mapper and read the file
 * back as XML over the same connection.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.SytaTor.Tests;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using Devart.SytaTor.Snapshot;
using Devart.SytaTor.SqlServer;
using Xunit;

namespace Devart.SytaTor.Crud.Tests
{
  /// <summary>
  /// The CRUD procedures, template validation and the snapshot writer, resolved through the IoC registrations of 008
  /// and 009 that the add-in runs. The host edition (the SSMS add-in) has the "CRUD" feature that the CRUD options
  /// group asks for, and the SQL Server layer gives the name converter (its own registration is not built yet).
  /// </summary>
  public sealed class CrudTests : IDisposable
  {
    private readonly AddIn shell = new AddIn();
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens. xUnit creates a new instance for each
    /// test, so every test gets its own folder.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "crud-tests-" + Guid.NewGuid().ToString("N"));

    public CrudTests()
    {
      // Field initializers run before the constructor body, so the shell already exists when the
      // converter is added to ServiceManager.Container.
      RegisterNameConverter();
      Directory.CreateDirectory(folder);
    }

    private static void RegisterNameConverter()
    {
      ServiceManager.Container.Register<SqlServerNameConverter, ISchemaObjectNameConverter>();
    }

    public void Dispose()
    {
      shell.Dispose();
      // The recursive delete also removes the snapshot files the tests wrote into the folder.
      Directory.Delete(folder, true);
    }

    /// <summary>
    /// Both the column and its data type are built with null parents, standing alone outside any
    /// table.
    /// </summary>
    private static ColumnModel Column(string name, string type, bool primary = false, bool identity = false)
    {
      return new SqlColumnModel(new ObjectModelName(null) { Name = name }, null)
      {
        // A system type is known as an object of its own, written as it is named.
        DataType = new DbObjectReference { Object = new DbObjectModel(new ObjectModelName(null) { Name = type }, DbObjectType.FromString("DataType"), null) },
        IsPrimary = primary,
        IsAutoIncrement = identity
      };
    }

    /// <summary>dbo.Customer in Shop: Id int identity primary key, Name nvarchar(50), Note nvarchar(max) (nullable).</summary>
    private static TableModel Customer(string name = "Customer")
    {
      var table = new TableModel(new ObjectModelName(null) { Name = name }, null);
      // These name parts give the "dbo.Customer" object names and the "USE [Shop]" header that the
      // script assertions expect.
      table.ModelName.Parts["Schema"] = "dbo";
      table.ModelName.Parts["Database"] = "Shop";
      table.Columns.Add(Column("Id", "int", primary: true, identity: true));
      table.Columns.Add(Column("Name", "nvarchar(50)"));
      table.Columns.Add(Column("Note", "nvarchar(max)"));
      return table;
    }

    private static string Build(params TableModel[] tables)
    {
      // Result blocks until the asynchronous build finishes, and the script is taken as text with
      // ToString.
      return new CrudDirector(ServiceManager.Container).BuildAsync(tables, CancellationToken.None).Result.ToString();
    }

    /// <summary>
    /// Turns CRLF into LF and trims trailing whitespace from every line. For example, "A  \r\nB"
    /// becomes "A\nB", so the multi-line assertions below do not depend on the platform's newlines.
    /// </summary>
    private static string Normalize(string text) => string.Join("\n", text.Replace("\r\n", "\n").Split('\n').Select(l => l.TrimEnd()));

    [Fact]
    public void TheFourProceduresFollowTheTableAndTheOptions()
    {
      // Uses the default options: names of the form usp_{table}_{action}, all four procedures, and
      // columns in their ordinal order.
      string script = Normalize(Build(Customer()));

      Assert.StartsWith("USE [Shop];\nGO\n\nIF OBJECT_ID('dbo.usp_Customer_Select') IS NOT NULL", script);
      Assert.Contains("CREATE PROC dbo.usp_Customer_Select\n    @Id int\nAS", script);
      Assert.Contains("SELECT Id, Name, Note\n    FROM   dbo.Customer\n    WHERE  Id = @Id\n", script);
      // The identity is left out of the insert and the new row found by SCOPE_IDENTITY(), in a commented-out block.
      Assert.Contains("CREATE PROC dbo.usp_Customer_Insert\n    @Name nvarchar(50),\n    @Note nvarchar(max)\nAS", script);
      Assert.Contains("INSERT INTO dbo.Customer (Name, Note)\n    SELECT @Name, @Note\n\n    /*\n", script);
      Assert.Contains("WHERE  Id = SCOPE_IDENTITY()", script);
      // Unlike the select and insert procedures, the update and delete parameters have no indent.
      // The assertions fix each template's exact layout.
      Assert.Contains("CREATE PROC dbo.usp_Customer_Update\n@Id int,\n@Name nvarchar(50),\n@Note nvarchar(max)\nAS", script);
      Assert.Contains("UPDATE dbo.Customer\n    SET    Name = @Name, Note = @Note\n    WHERE  Id = @Id\n\n    /*\n", script);
      Assert.Contains("CREATE PROC dbo.usp_Customer_Delete\n@Id int\nAS", script);
      Assert.Contains("DELETE\n    FROM   dbo.Customer\n    WHERE  Id = @Id\n", script);

      // Edits the running shell's option group in place, and the next Build picks it up without
      // ApplyChanges.
      var options = (CrudOptions)ServiceManager.Options.GetOptionGroup("CRUD");
      options.SelectOptions.ProcedureNameTemplate = "sel_$table$";
      options.SelectOptions.ReturnAllData = true;
      options.InsertOptions.ReturnInsertedRow = true;
      options.IncludeDeleteProcedure = false;
      script = Normalize(Build(Customer()));

      Assert.Contains("CREATE PROC dbo.sel_Customer", script);
      // With ReturnAllData, the key filter becomes optional: a NULL @Id selects every row.
      Assert.Contains("WHERE  (Id = @Id OR @Id IS NULL)", script);
      Assert.Contains("SELECT @Name, @Note\n\n    -- Begin Return row code block", script);
      Assert.Contains(SqlCompleteSR.CrudDeleteProcedureExcluded, script);
      Assert.DoesNotContain("usp_Customer_Delete", script);
    }

    [Fact]
    public void TheGeneralPageChoosesTheProceduresAndTheColumnOrder()
    {
      using (var page = new SqlServerCrudAddinOptionsPage())
      {
        page.LoadToControls();
        var byOrdinalNumber = (CheckEdit)page.Controls.Find("ceByOrdinalNumber", true).Single();
        Assert.True(byOrdinalNumber.Checked);
        ((CheckEdit)page.Controls.Find("ceAlphabetically", true).Single()).Checked = true;
        Assert.False(byOrdinalNumber.Checked);
        ((CheckEdit)page.Controls.Find("cheIncludeSelectProcedure", true).Single()).Checked = false;
        // ApplyChanges stores the page's choices. Restart then checks that they survive into a new
        // shell.
        page.ApplyChanges();
      }

      // The choice is kept in the user's settings and read again at the next start.
      shell.Restart();
      // Repeated after the restart, as in the constructor, so that Build can still resolve
      // ISchemaObjectNameConverter.
      RegisterNameConverter();
      Assert.Equal(ColumnsOrder.Alphabetically, ((CrudOptions)ServiceManager.Options.GetOptionGroup("CRUD")).ColumnsOrder);
      TableModel customer = Customer();
      customer.Columns.Add(Column("Age", "int"));
      string script = Normalize(Build(customer));
      Assert.Contains(SqlCompleteSR.CrudSelectProcedureExcluded, script);
      Assert.DoesNotContain("usp_Customer_Select", script);
      // Sorted alphabetically, Age comes first. Id is still left out of the insert because it is
      // the identity.
      Assert.Contains("INSERT INTO dbo.Customer (Age, Name, Note)", script);
      // In the update parameters, the key Id is sorted among the other columns rather than placed
      // first.
      Assert.Contains("@Age int,\n@Id int,\n@Name nvarchar(50),\n@Note nvarchar(max)\nAS", script);
    }

    [Fact]
    public void ABrokenTemplateIsReportedWithItsPositionAndAValidOnePasses()
    {
      var validator = ServiceManager.Container.Resolve<ITemplateValidator>();
      var options = (CrudOptions)ServiceManager.Options.GetOptionGroup("CRUD");
      var valid = new DeleteOptions { ProcedureNameTemplate = "del_$table$", ProcedureTemplate = options.DeleteOptions.ProcedureTemplate };
      // The default delete template, paired with a simple name template, passes with no errors.
      Assert.True(validator.Validate(valid, new TemplateErrorProvider()));

      // "$where" has no closing dollar sign and sits on the template's second line, which is the
      // position the error reports.
      var broken = new DeleteOptions { ProcedureNameTemplate = "del_$table$", ProcedureTemplate = "DELETE FROM $table$\nWHERE $where" };
      var errors = new TemplateErrorProvider();
      Assert.False(validator.Validate(broken, errors));
      TemplateErrorInfo error = errors.Errors.First();
      Assert.Equal("procedure code", error.TemplateName);
      Assert.True(error.HasPosition);
      Assert.Equal(2, error.LinePosition);
      Assert.False(string.IsNullOrEmpty(error.Message));

      // A name template of only whitespace fails. The single error is for the name, which shows
      // that "x" as the body is not reported.
      var empty = new DeleteOptions { ProcedureNameTemplate = " ", ProcedureTemplate = "x" };
      errors = new TemplateErrorProvider();
      Assert.False(validator.Validate(empty, errors));
      Assert.Equal("procedure name", errors.Errors.Single().TemplateName);

      // A template that fails at generation leaves a note in the script in place of its procedure.
      options.UpdateOptions.ProcedureTemplate = "UPDATE $table$ SET $assignments";
      // Build does not throw for the broken update template. Instead, the script carries the
      // formatted note naming UPDATE.
      Assert.Contains(string.Format(SqlCompleteSR.CrudTemplateError, "UPDATE"), Build(Customer()));
    }

    [Fact]
    public void ASnapshotOfTwoTablesIsWrittenToAFileAndReadBack()
    {
      string path = Path.Combine(folder, "shop.snap");
      var connection = new SnapshotObjectSourceConnection(ServiceManager.Container, path, Guid.Empty);
      // The mapper is resolved by the name "SnapshotMapper", with the container and the connection
      // passed as constructor arguments. It is cast to ISnapshotMapper to reach Save.
      var mapper = (ISnapshotMapper)ServiceManager.Container.Resolve<IObjectMapper>("SnapshotMapper", ServiceManager.Container, connection);
      TableModel customer = Customer();
      TableModel order = Customer("Order");
      order.References.Add(new DbObjectReference
      {
        Type = DbObjectType.Table, Name = "Customer", Description = "FK_Order_Customer",
        Parent = new DbObjectReference { Type = DbObjectType.Schema, Name = "dbo" }
      });
      // A fixed date lets the stored "Date" element be compared exactly after it is parsed with
      // the invariant culture.
      var date = new DateTime(2026, 12, 13, 14, 0, 0);
      mapper.Save(path, new SnapshotInfo("local", "16.0", date, "Shop", 1.0f, Guid.Empty), new IDbObjectModel[] { customer, order });

      XElement snapshot;
      // The reader comes from the connection built on the same path, so it sees the file that Save
      // just wrote. The connection is closed after loading.
      using (var reader = connection.CreateReader())
        snapshot = XElement.Load(reader);
      connection.Close();

      XElement info = snapshot.Element("SnapshotInfo");
      Assert.Equal("local", (string)info.Element("ServerName"));
      Assert.Equal("Shop", (string)info.Element("DatabaseName"));
      Assert.Equal(date, DateTime.Parse((string)info.Element("Date"), System.Globalization.CultureInfo.InvariantCulture));
      var tables = snapshot.Element("Repository").Elements("TableModel").ToList();
      Assert.Equal(new[] { "Customer", "Order" }, tables.Select(t => (string)t.Attribute("Name")));
      // A table with no references still writes an empty References element.
      Assert.Empty(tables[0].Element("References").Elements());
      XElement reference = tables[1].Element("References").Element("Reference");
      Assert.Equal("Table", (string)reference.Attribute("Type"));
      Assert.Equal("Customer", (string)reference.Attribute("Name"));
      Assert.Equal("FK_Order_Customer", (string)reference.Attribute("Description"));
      // The reference's schema parent is written as a nested Reference element.
      Assert.Equal("dbo", (string)reference.Element("Reference").Attribute("Name"));
    }

    [Fact]
    public void ASnapshotSavedOverALongerOneReadsBackAsTheNewOne()
    {
      string path = Path.Combine(folder, "shop.snap");
      var connection = new SnapshotObjectSourceConnection(ServiceManager.Container, path, Guid.Empty);
      var mapper = (ISnapshotMapper)ServiceManager.Container.Resolve<IObjectMapper>("SnapshotMapper", ServiceManager.Container, connection);
      var info = new SnapshotInfo("local", "16.0", new DateTime(2026, 12, 13, 14, 0, 0), "Shop", 1.0f, Guid.Empty);
      mapper.Save(path, info, new IDbObjectModel[] { Customer(), Customer("Order") });
      // Records the size of the two-table file, to compare with the one-table save that follows on
      // the same path.
      long first = new FileInfo(path).Length;

      mapper.Save(path, info, new IDbObjectModel[] { Customer() });

      // A smaller size shows that no tail of the longer file remains after the new XML, so the
      // file loads as the new snapshot alone.
      Assert.True(new FileInfo(path).Length < first);
      XElement snapshot;
      using (var reader = connection.CreateReader())
        snapshot = XElement.Load(reader);
      connection.Close();
      Assert.Equal(new[] { "Customer" }, snapshot.Element("Repository").Elements("TableModel").Select(t => (string)t.Attribute("Name")));
    }
  }
}
