using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Devart.Shell.Tests;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Xl = DocumentFormat.OpenXml.Spreadsheet;
using XlPackaging = DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace Devart.SytaTor.DataExportImport.Tests
{
  public class ImportTests
  {
    // Writes the table to a file with the program's export of that format (its options at their defaults).
    internal static string Export<TOptions>(ExportBase<TOptions> export, DataTable table, string file) where TOptions : ExportOptionGroup, new()
    {
      export.Options.SetDefaults();
      export.DataSource = table;
      export.Execute(file);
      return file;
    }

    // Reads a file the way the import does: the source columns its schema gives, then the rows of its reader.
    private static List<object[]> ReadRows(Import import, out string[] columns)
    {
      columns = import.GetTargetColumns().Select(c => c.Name).ToArray();
      var rows = new List<object[]>();
      using (IDataReader reader = import.GetDataSource().GetReader())
        while (reader.Read())
        {
          var values = new object[reader.FieldCount];
          reader.GetValues(values);
          rows.Add(values);
        }
      return rows;
    }

    [Fact]
    public void CsvXlsxXlsAndJsonRowsImportIntoANewTableWhoseServerErrorEndsTheRunAndANonWorkbookGivesTheReadersError()
    {
      string folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Amount", typeof(decimal));
      table.Rows.Add("a, \"quoted\"", 12.5m);
      table.Rows.Add("plain", 3m);
      using (new ProgramShell())
      {
        var csv = new Import { Format = FileFormats.Csv };
        var text = (TextImportOptions)csv.Options;
        text.FileName = Export(new DataExport.Csv.CsvExport(), table, Path.Combine(folder, "items.csv"));
        // The text options page sets the delimiter the user picks.
        text.DelimiterMode = DelimiterMode.Comma;
        text.Delimiter = ",";
        List<object[]> rows = ReadRows(csv, out string[] columns);
        Assert.Equal(new[] { "Name", "Amount" }, columns);
        Assert.Equal(new[] { "a, \"quoted\"", "12.5" }, rows[0].Select(Convert.ToString));
        Assert.Equal(new[] { "plain", "3" }, rows[1].Select(Convert.ToString));
        Assert.Equal(2, rows.Count);

        // Into a new SQL Server table: its columns made from the source's (types inferred from the values, in SQL Server's
        // types), each source column mapped onto its own.
        var target = new SqlTable("Items", "Shop") { ConnectionSupport = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=2") };
        csv.TargetTable = target;
        csv.InitImportColumns(null);
        Assert.Equal(new[] { "Name", "Amount" }, target.Columns.Select(c => c.Name));
        Assert.Equal(new[] { Tuple.Create(0, 0), Tuple.Create(1, 1) }, csv.Mapping.Select(m => Tuple.Create(m.SourceColumnIndex, m.TargetColumnIndex)));
        Assert.Equal(new[] { "nvarchar(50)", "float" }, target.Columns.Select(c => c.DataType.ToString()));
        // Run into that table as the dataimport operation runs it, with no server to answer: the connection's error ends it.
        Exception failure = null;
        csv.Failed += (sender, e) => failure = e.Exception;
        csv.Start(false);
        for (DateTime until = DateTime.Now.AddSeconds(30); failure == null && DateTime.Now < until;)
          BaseCommandLineProvider.DoEvents();
        Assert.IsType<Devart.Data.SqlServer.SqlException>(failure);
        Assert.True(csv.WasError);
        Assert.Equal(0, csv.ImportedRecordsCount);

        var xlsx = new Import { Format = FileFormats.Excel2007 };
        var excel = (ExcelImportOptions)xlsx.Options;
        // The Excel options page: the column names in the range's first row.
        excel.HeaderLocation = HeaderLocation.FirstRowInRange;
        excel.FileName = Export(new DataExport.Excel2007.Excel2007Export(), table, Path.Combine(folder, "items.xlsx"));
        rows = ReadRows(xlsx, out columns);
        Assert.Equal(new[] { "Name", "Amount" }, columns);
        Assert.Equal(new object[] { "a, \"quoted\"", 12.5 }, rows[0].Select(v => v is double d ? (object)d : Convert.ToString(v)));
        Assert.Equal(2, rows.Count);

        // XLS, read by the BIFF reader.
        var xls = new Import { Format = FileFormats.Excel };
        ((ExcelImportOptions)xls.Options).HeaderLocation = HeaderLocation.FirstRowInRange;
        ((ExcelImportOptions)xls.Options).FileName = Export(new DataExport.Excel.ExcelExport(), table, Path.Combine(folder, "items.xls"));
        rows = ReadRows(xls, out columns);
        Assert.Equal(new[] { "Name", "Amount" }, columns);
        Assert.Equal(new object[] { "a, \"quoted\"", 12.5 }, rows[0].Select(v => v is double d ? (object)d : Convert.ToString(v)));
        Assert.Equal(2, rows.Count);

        var json = new Import { Format = FileFormats.Json };
        var jsonOptions = (JsonImportOptions)json.Options;
        jsonOptions.FileName = Export(new DataExport.Text.JsonExport(), table, Path.Combine(folder, "items.json"));
        rows = ReadRows(json, out columns);
        Assert.Equal(new[] { "Name", "Amount" }, columns);
        Assert.Equal(new[] { "a, \"quoted\"", "12.5" }, rows[0].Select(Convert.ToString));
        Assert.Equal(2, rows.Count);

        // A file that is no workbook: the reader's own message.
        File.WriteAllText(excel.FileName, "not a workbook");
        var error = Assert.IsType<Devart.Shell.MessageException>(Record.Exception(() => xlsx.GetDataSource().GetReader()));
        Assert.Equal(DataExportImportSR.InvalidExcelFile, error.Message);
      }
      Directory.Delete(folder, true);
    }

    [Fact]
    public void XlsBooleanCellsImportAsTheirValues()
    {
      string folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Flag", typeof(double));
      table.Rows.Add("yes", 7.25);
      table.Rows.Add("no", 9.5);
      using (new ProgramShell())
      {
        string file = Export(new DataExport.Excel.ExcelExport(), table, Path.Combine(folder, "items.xls"));
        // A workbook whose Flag cells hold TRUE and FALSE, as Excel writes them (BOOLERR: value byte, then error flag 0):
        // each NUMBER record of the exported file (18 bytes) becomes a BOOLERR record (12 bytes) and a 6-byte record that
        // readers skip, so the file keeps its length.
        byte[] bytes = File.ReadAllBytes(file);
        foreach (var cell in new[] { Tuple.Create(7.25, (byte)1), Tuple.Create(9.5, (byte)0) })
        {
          byte[] number = BitConverter.GetBytes(cell.Item1);
          int at = Enumerable.Range(10, bytes.Length - 18).Single(i => bytes[i - 10] == 0x03 && bytes[i - 9] == 0x02 && bytes[i - 8] == 14 && number.SequenceEqual(bytes.Skip(i).Take(8))) - 10;
          byte[] record = { 0x05, 0x02, 8, 0, bytes[at + 4], bytes[at + 5], bytes[at + 6], bytes[at + 7], bytes[at + 8], bytes[at + 9], cell.Item2, 0, 0xEF, 0, 2, 0, 0, 0 };
          Array.Copy(record, 0, bytes, at, record.Length);
        }
        File.WriteAllBytes(file, bytes);

        var xls = new Import { Format = FileFormats.Excel };
        ((ExcelImportOptions)xls.Options).HeaderLocation = HeaderLocation.FirstRowInRange;
        ((ExcelImportOptions)xls.Options).FileName = file;
        List<object[]> rows = ReadRows(xls, out string[] columns);
        Assert.Equal(new[] { "Name", "Flag" }, columns);
        Assert.Equal(new object[] { "yes", true }, rows[0]);
        Assert.Equal(new object[] { "no", false }, rows[1]);
      }
      Directory.Delete(folder, true);
    }

    [Fact]
    public void MovingATargetColumnOfANewTableKeepsEachSourceOnItsOwnColumn()
    {
      string folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Amount", typeof(decimal));
      table.Columns.Add("Code", typeof(string));
      table.Rows.Add("plain", 3m, "x1");
      using (new ProgramShell())
      {
        var csv = new Import { Format = FileFormats.Csv };
        var text = (TextImportOptions)csv.Options;
        text.FileName = Export(new DataExport.Csv.CsvExport(), table, Path.Combine(folder, "items.csv"));
        text.DelimiterMode = DelimiterMode.Comma;
        text.Delimiter = ",";
        var target = new SqlTable("Items", "Shop") { ConnectionSupport = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=2") };
        csv.TargetTable = target;
        csv.InitImportColumns(null);
        // The mapping page's Move Down on the new table's first column, then Move Up on its last (its column, the mapping and
        // the ones between shift together).
        csv.GetColumnMappings().MoveTargetColumn(0, 1);
        Assert.Equal(new[] { "Amount", "Name", "Code" }, target.Columns.Select(c => c.Name));
        Assert.Equal(new[] { "0>1:Name", "1>0:Amount", "2>2:Code" }, csv.GetColumnMappings().OrderBy(m => m.SourceColumnIndex).Select(m => m.SourceColumnIndex + ">" + m.TargetColumnIndex + ":" + m.TargetColumn.Name));
        csv.GetColumnMappings().MoveTargetColumn(2, 0);
        Assert.Equal(new[] { "Code", "Amount", "Name" }, target.Columns.Select(c => c.Name));
        Assert.Equal(new[] { "0>2:Name", "1>1:Amount", "2>0:Code" }, csv.GetColumnMappings().OrderBy(m => m.SourceColumnIndex).Select(m => m.SourceColumnIndex + ">" + m.TargetColumnIndex + ":" + m.TargetColumn.Name));
      }
      Directory.Delete(folder, true);
    }

    [Fact]
    public void JsonElementWiderThanTheFirstEndsTheReadWithAnError()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".json");
      File.WriteAllText(file, "[{\"Name\":\"a\"},{\"Name\":\"b\",\"Code\":\"x\"},{\"Name\":\"c\"}]");
      using (new ProgramShell())
      {
        var json = new Import { Format = FileFormats.Json };
        ((JsonImportOptions)json.Options).FileName = file;
        Assert.IsType<InvalidDataException>(Record.Exception(() => ReadRows(json, out string[] columns)));
      }
      File.Delete(file);
    }

    // A dBase table as other programs write it: a timestamp field left empty (all zero bytes, Julian day 0) and a numeric
    // field of 15 digits. The empty timestamp reads as null, and the wide number reads whole and gets a bigint column in a
    // new table.
    [Fact]
    public void DbfWithAnEmptyTimestampAndAWideNumberReadsAndMakesABigintColumn()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".dbf");
      var fields = new[] { Tuple.Create("NAME", 'C', 10, 0), Tuple.Create("STAMP", 'T', 8, 0), Tuple.Create("TOTAL", 'N', 15, 0) };
      using (var writer = new BinaryWriter(File.Create(file)))
      {
        short headerLength = (short)(32 + 32 * fields.Length + 1);
        short recordLength = (short)(1 + fields.Sum(f => f.Item3));
        writer.Write((byte)3);
        writer.Write(new byte[] { 124, 1, 1 });
        writer.Write(1);
        writer.Write(headerLength);
        writer.Write(recordLength);
        writer.Write(new byte[20]);
        foreach (var field in fields)
        {
          var name = new byte[11];
          System.Text.Encoding.ASCII.GetBytes(field.Item1).CopyTo(name, 0);
          writer.Write(name);
          writer.Write((byte)field.Item2);
          writer.Write(new byte[4]);
          writer.Write((byte)field.Item3);
          writer.Write((byte)field.Item4);
          writer.Write(new byte[14]);
        }
        writer.Write((byte)0x0D);
        writer.Write((byte)' ');
        writer.Write(System.Text.Encoding.ASCII.GetBytes("plain     "));
        writer.Write(new byte[8]);
        writer.Write(System.Text.Encoding.ASCII.GetBytes("    12345678901"));
        writer.Write((byte)0x1A);
      }
      using (new ProgramShell())
      {
        var dbf = new Import { Format = FileFormats.Dbf };
        ((DbfImportOptions)dbf.Options).FileName = file;
        List<object[]> rows = ReadRows(dbf, out string[] columns);
        Assert.Equal(new[] { "NAME", "STAMP", "TOTAL" }, columns);
        Assert.Single(rows);
        Assert.Equal(new object[] { "plain", null, 12345678901L }, rows[0]);

        var target = new SqlTable("Items", "Shop") { ConnectionSupport = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=2") };
        dbf.TargetTable = target;
        dbf.InitImportColumns(null);
        Assert.StartsWith("bigint", target.Columns.Single(c => c.Name == "TOTAL").DataType.ToString());
      }
      File.Delete(file);
    }

    // A CSV file with no header row whose first lines hold a blank line: the blank line is skipped like any later one, not
    // read as an empty row.
    [Fact]
    public void CsvWithoutAHeaderSkipsABlankLineAmongItsFirstLines()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".csv");
      File.WriteAllText(file, "a,1\r\n\r\nb,2\r\n\r\nc,3\r\n");
      using (new ProgramShell())
      {
        var csv = new Import { Format = FileFormats.Csv };
        var text = (TextImportOptions)csv.Options;
        text.FileName = file;
        text.DelimiterMode = DelimiterMode.Comma;
        text.Delimiter = ",";
        // The user says the file has no header row.
        text.HeaderPosition = 0;
        text.SkipLinesCount = 0;
        List<object[]> rows = ReadRows(csv, out string[] columns);
        Assert.Equal(2, columns.Length);
        Assert.Equal(new[] { "a,1", "b,2", "c,3" }, rows.Select(r => string.Join(",", r.Select(Convert.ToString))));
      }
      File.Delete(file);
    }

    // A text file split at the markers the user placed (custom splitting): after the data source is reset, as a wizard page
    // does when the user leaves it while it still loads, the file is read again at the same markers.
    [Fact]
    public void TextSplitAtCustomMarkersIsReadAtTheSameMarkersAfterTheDataSourceIsReset()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".txt");
      File.WriteAllText(file, "ab12\r\ncd34\r\n");
      using (new ProgramShell())
      {
        var txt = new Import { Format = FileFormats.Text };
        var text = (TextImportOptions)txt.Options;
        text.FileName = file;
        text.HeaderPosition = 0;
        text.SkipLinesCount = 0;
        text.ColumnSplittingType = TextImportColumnSplitting.Custom;
        text.Markers = new[] { 0, 2, 4 };
        Assert.Equal(new[] { "ab|12", "cd|34" }, ReadRows(txt, out _).Select(r => string.Join("|", r.Select(Convert.ToString))));
        txt.GetDataSource().Reset();
        Assert.Equal(new[] { "ab|12", "cd|34" }, ReadRows(txt, out _).Select(r => string.Join("|", r.Select(Convert.ToString))));
      }
      File.Delete(file);
    }

    // An XML file of root, row and field elements, read with no row tag set (the options page's default): the root's first
    // child names the rows, and every row is read with its fields.
    [Fact]
    public void XmlWithNoRowTagSetTakesTheRootsChildrenAsRows()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".xml");
      File.WriteAllText(file, "<?xml version=\"1.0\"?>\r\n<Items>\r\n  <Item>\r\n    <Name>a</Name>\r\n    <Amount>12.5</Amount>\r\n  </Item>\r\n"
        + "  <Item>\r\n    <Name><![CDATA[plain <b>]]></Name>\r\n    <Amount>3</Amount>\r\n  </Item>\r\n</Items>\r\n");
      using (new ProgramShell())
      {
        var xml = new Import { Format = FileFormats.Xml };
        var options = (XmlImportOptions)xml.Options;
        options.FileName = file;
        List<object[]> rows = ReadRows(xml, out string[] columns);
        Assert.Equal("Item", options.TableRowTagName);
        Assert.Equal(new[] { "Name", "Amount" }, columns);
        Assert.Equal(new[] { "a|12.5", "plain <b>|3" }, rows.Select(r => string.Join("|", r.Select(Convert.ToString))));
      }
      File.Delete(file);
    }

    // An XLSX workbook whose cells hold TRUE and FALSE (as Excel writes them, t="b") reads them as booleans.
    [Fact]
    public void XlsxBooleanCellsReadAsBooleans()
    {
      string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".xlsx");
      using (var document = XlPackaging.SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
      {
        XlPackaging.WorkbookPart workbook = document.AddWorkbookPart();
        workbook.Workbook = new Xl.Workbook();
        workbook.AddNewPart<XlPackaging.WorkbookStylesPart>().Stylesheet = new Xl.Stylesheet(new Xl.Fonts(new Xl.Font()), new Xl.Fills(new Xl.Fill()), new Xl.Borders(new Xl.Border()),
          new Xl.CellFormats(new Xl.CellFormat { NumberFormatId = 0 }));
        workbook.AddNewPart<XlPackaging.SharedStringTablePart>().SharedStringTable = new Xl.SharedStringTable(new Xl.SharedStringItem(new Xl.Text("Name")),
          new Xl.SharedStringItem(new Xl.Text("Flag")), new Xl.SharedStringItem(new Xl.Text("a")), new Xl.SharedStringItem(new Xl.Text("plain")));
        Func<string, Xl.CellValues, string, Xl.Cell> cell = (reference, type, value) => new Xl.Cell { CellReference = reference, DataType = type, CellValue = new Xl.CellValue(value) };
        XlPackaging.WorksheetPart sheet = workbook.AddNewPart<XlPackaging.WorksheetPart>();
        sheet.Worksheet = new Xl.Worksheet(new Xl.SheetDimension { Reference = "A1:B3" }, new Xl.SheetData(
          new Xl.Row(cell("A1", Xl.CellValues.SharedString, "0"), cell("B1", Xl.CellValues.SharedString, "1")) { RowIndex = 1 },
          new Xl.Row(cell("A2", Xl.CellValues.SharedString, "2"), cell("B2", Xl.CellValues.Boolean, "1")) { RowIndex = 2 },
          new Xl.Row(cell("A3", Xl.CellValues.SharedString, "3"), cell("B3", Xl.CellValues.Boolean, "0")) { RowIndex = 3 }));
        workbook.Workbook.AppendChild(new Xl.Sheets(new Xl.Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Items" }));
      }
      using (new ProgramShell())
      {
        var xlsx = new Import { Format = FileFormats.Excel2007 };
        var excel = (ExcelImportOptions)xlsx.Options;
        excel.HeaderLocation = HeaderLocation.FirstRowInRange;
        excel.FileName = file;
        List<object[]> rows = ReadRows(xlsx, out string[] columns);
        Assert.Equal(new[] { "Name", "Flag" }, columns);
        Assert.Equal(new object[] { "a", "plain" }, rows.Select(r => r[0]));
        Assert.Equal(new object[] { true, false }, rows.Select(r => r[1]));
      }
      File.Delete(file);
    }

    // An Access database read through OLE DB: its driver gives the quoted identifier pattern as a regular expression,
    // \[(([^\]]|\]\])*)\] (the form .NET builds from the quotes [ and ]), and the table's name is quoted in brackets.
    [Fact]
    public void OleDbTableNameIsQuotedWithTheQuotesOfTheDriversPattern()
    {
      using (var adapter = new AccessSchema("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=shop.mdb"))
        Assert.Equal(new[] { "[Order Lines]" }, adapter.Tables.Keys);
    }

    // Answers the schema requests as the Jet driver does for a database of one table; no OLE DB driver runs here.
    private class AccessSchema : OleDbProviderAdapter
    {
      public AccessSchema(string connectionString) : base(connectionString) { }

      protected override DataTable GetSchema(string collectionName)
      {
        var table = new DataTable(collectionName);
        if (collectionName == System.Data.Common.DbMetaDataCollectionNames.DataSourceInformation)
        {
          table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.QuotedIdentifierPattern);
          table.Rows.Add(@"\[(([^\]]|\]\])*)\]");
          return table;
        }
        foreach (string column in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
          table.Columns.Add(column);
        table.Rows.Add(DBNull.Value, DBNull.Value, "Order Lines", "TABLE");
        return table;
      }
    }
  }
}
