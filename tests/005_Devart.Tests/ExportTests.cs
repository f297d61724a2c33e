using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Devart.Shell;
using Devart.Shell.Tests;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.CompoundFile;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Tuple = System.Tuple;
using Devart.SytaTor.DataExport;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Devart.SytaTor.DataExportImport.Tests
{
  public class ExportTests
  {
    private const string Name = "a, \"quoted\"\nline";
    private static readonly DateTime Created = new DateTime(2024, 3, 5, 14, 30, 0);

    // One row (or that row as often as asked): text with a comma, a quote and a line break; a number; a date; a null (which
    // each format writes as "null").
    private static DataTable MakeTable(int rows = 1)
    {
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string)).MaxLength = 50;
      table.Columns.Add("Amount", typeof(decimal));
      table.Columns.Add("Created", typeof(DateTime));
      table.Columns.Add("Note", typeof(string));
      for (int i = 0; i < rows; i++)
        table.Rows.Add(Name, 12.5m, Created, DBNull.Value);
      WizardTests.SetServerSchema(table, SqlDbType.NVarChar, SqlDbType.Decimal, SqlDbType.DateTime, SqlDbType.NVarChar);
      return table;
    }

    // Runs an export of the table to a file as the wizard and the command line run one (Export on the connection's provider,
    // in the given format), with the options at their defaults; no server answers on that port: the export reads only the table.
    private static string Export(FileFormats format, string folder, int rows = 1)
    {
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
      var export = new DataExport.Export(ServiceManager.GetContainer(connection.Provider)) { ExportFormat = format, ConnectionSupport = connection };
      export.SetDataSource(MakeTable(rows), true);
      string file = Path.Combine(folder, format.ToString());
      export.Execute(file);
      return file;
    }

    [Fact]
    public void TableExportedToEachFormatReadsBackWithItsValues()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      using (new ProgramShell())
      {
        // CSV, split by an outside reader (quoted fields, doubled quotes).
        List<string[]> csv = SplitCsv(File.ReadAllText(Export(FileFormats.Csv, folder)));
        Assert.Equal(new[] { "Name", "Amount", "Created", "Note" }, csv[0]);
        Assert.Equal(Name, csv[1][0]);
        Assert.Equal(12.5m, decimal.Parse(csv[1][1], CultureInfo.InvariantCulture));
        Assert.Equal(Created, DateTime.Parse(csv[1][2], CultureInfo.InvariantCulture));
        Assert.Equal("null", csv[1][3]);

        // JSON, through a JSON parser.
        var json = (JObject)JArray.Parse(File.ReadAllText(Export(FileFormats.Json, folder)))[0];
        Assert.Equal(Name, (string)json["Name"]);
        Assert.Equal(12.5m, (decimal)json["Amount"]);
        Assert.Equal(Created, DateTime.Parse((string)json["Created"], CultureInfo.InvariantCulture));
        Assert.Equal(JTokenType.Null, json["Note"].Type);

        // XML, through an XML parser: one element per row, one attribute per column.
        XElement row = XDocument.Load(Export(FileFormats.Xml, folder)).Descendants().Single(e => e.Attribute("Name") != null);
        Assert.Equal(Name, (string)row.Attribute("Name"));
        Assert.Equal("12.5", (string)row.Attribute("Amount"));
        Assert.Equal("null", (string)row.Attribute("Note"));

        // Text table, HTML, RTF and PDF: the values stand in the file's text.
        string text = File.ReadAllText(Export(FileFormats.Text, folder));
        Assert.Contains("a, \"quoted\"", text);
        Assert.Contains("12.5", text);
        string html = WebUtility.HtmlDecode(File.ReadAllText(Export(FileFormats.Html, folder)));
        Assert.Contains("<td>a, \"quoted\"<br />line</td>", html);
        Assert.Contains("<td>12.5</td>", html);
        Assert.Contains("<td>null</td>", html);
        string rtf = File.ReadAllText(Export(FileFormats.Rtf, folder));
        Assert.StartsWith("{\\rtf1", rtf.TrimStart('\uFEFF'));
        Assert.Contains("a, \"quoted\"", rtf);
        Assert.Contains("12.5", rtf);
        Assert.Contains("null", rtf);
        string pdf = Encoding.ASCII.GetString(File.ReadAllBytes(Export(FileFormats.Pdf, folder)));
        // A PDF reader looks for the header within the first 1024 bytes (the writer puts its text encoding's mark first).
        Assert.InRange(pdf.IndexOf("%PDF-1.", StringComparison.Ordinal), 0, 1023);
        Assert.Contains("(a, \"quoted\") Tj", pdf);
        Assert.Contains("(12.5) Tj", pdf);
        Assert.Contains("(null) Tj", pdf);
        Assert.EndsWith("%%EOF", pdf.TrimEnd());

        // DBF: the header's record count and field descriptors, then the record.
        byte[] dbf = File.ReadAllBytes(Export(FileFormats.Dbf, folder));
        Assert.Equal(1, BitConverter.ToInt32(dbf, 4));
        int headerLength = BitConverter.ToUInt16(dbf, 8);
        var fields = new List<Tuple<string, char, int>>();
        for (int at = 32; dbf[at] != 0x0D; at += 32)
          fields.Add(Tuple.Create(Encoding.ASCII.GetString(dbf, at, 11).TrimEnd('\0'), (char)dbf[at + 11], (int)dbf[at + 16]));
        Assert.Equal(new[] { "NAME", "AMOUNT", "CREATED", "NOTE" }, fields.Select(f => f.Item1));
        Assert.Equal(new[] { 'C', 'F', 'D', 'M' }, fields.Select(f => f.Item2));
        Assert.Equal((byte)' ', dbf[headerLength]);
        int offset = headerLength + 1;
        var values = fields.Select(f => { string v = Encoding.Default.GetString(dbf, offset, f.Item3); offset += f.Item3; return v; }).ToList();
        Assert.Equal(Name, values[0].TrimEnd());
        Assert.Equal(12.5m, decimal.Parse(values[1].Trim(), CultureInfo.InvariantCulture));
        Assert.Equal("20240305", values[2]);

        // XLS: the workbook stream of the compound file (002's reader), its shared strings and cells.
        var xls = new CompoundDocument();
        xls.OpenDocfile(new MemoryStream(File.ReadAllBytes(Export(FileFormats.Excel, folder))));
        Dictionary<Tuple<int, int>, object> xlsCells = ReadBiffCells(xls.GetDirectoryData("Workbook"));
        AssertCells(xlsCells);

        // XLSX: the first sheet's cells through OpenXml, shared strings looked up.
        using (SpreadsheetDocument xlsx = SpreadsheetDocument.Open(Export(FileFormats.Excel2007, folder), false))
        {
          WorkbookPart book = xlsx.WorkbookPart;
          var strings = book.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
          var xlsxCells = new Dictionary<Tuple<int, int>, object>();
          foreach (Cell cell in book.WorksheetParts.First().Worksheet.Descendants<Cell>())
          {
            string reference = cell.CellReference.Value;
            int column = reference[0] - 'A', line = int.Parse(reference.Substring(1)) - 1;
            string value = cell.CellValue?.Text;
            xlsxCells[Tuple.Create(line, column)] = cell.DataType?.Value == CellValues.SharedString ? strings[int.Parse(value)]
              : cell.DataType?.Value == CellValues.String ? value : (object)double.Parse(value, CultureInfo.InvariantCulture);
          }
          AssertCells(xlsxCells);
        }
      }
      Directory.Delete(folder, true);
    }

    // The header row and the row of a spreadsheet (XLS or XLSX), by row and column: text, a number, a date as its OLE number
    // (XLSX writes it with 15 digits, to the millisecond).
    private static void AssertCells(Dictionary<Tuple<int, int>, object> cells)
    {
      int header = cells.First(c => "Name".Equals(c.Value)).Key.Item1;
      Func<int, object> at = column => cells.TryGetValue(Tuple.Create(header + 1, column), out object v) ? v : null;
      Assert.Equal(new object[] { "Name", "Amount", "Created", "Note" }, Enumerable.Range(0, 4).Select(c => cells[Tuple.Create(header, c)]));
      Assert.Equal(Name, ((string)at(0)).Replace("\r\n", "\n"));
      Assert.Equal(12.5, at(1));
      Assert.Equal(Created, DateTime.FromOADate((double)at(2)));
      Assert.Equal("null", at(3));
    }

    // Reads the cells of a BIFF8 workbook stream: the shared strings (SST) and the LABELSST, NUMBER and RK cells.
    private static Dictionary<Tuple<int, int>, object> ReadBiffCells(byte[] stream)
    {
      var strings = new List<string>();
      var cells = new Dictionary<Tuple<int, int>, object>();
      for (int at = 0; at + 4 <= stream.Length;)
      {
        int type = BitConverter.ToUInt16(stream, at), length = BitConverter.ToUInt16(stream, at + 2), data = at + 4;
        at = data + length;
        if (type == 0xFC)
        {
          int count = BitConverter.ToInt32(stream, data + 4);
          for (int i = 0, p = data + 8; i < count; i++)
          {
            int chars = BitConverter.ToUInt16(stream, p);
            byte flags = stream[p + 2];
            p += 3;
            int runs = (flags & 8) != 0 ? BitConverter.ToUInt16(stream, p) : 0;
            if ((flags & 8) != 0) p += 2;
            int ext = (flags & 4) != 0 ? BitConverter.ToInt32(stream, p) : 0;
            if ((flags & 4) != 0) p += 4;
            bool wide = (flags & 1) != 0;
            strings.Add(wide ? Encoding.Unicode.GetString(stream, p, chars * 2) : Encoding.GetEncoding(28591).GetString(stream, p, chars));
            p += (wide ? chars * 2 : chars) + runs * 4 + ext;
          }
        }
        else if (type == 0xFD)
          cells[Tuple.Create((int)BitConverter.ToUInt16(stream, data), (int)BitConverter.ToUInt16(stream, data + 2))] = strings[BitConverter.ToInt32(stream, data + 6)];
        else if (type == 0x203)
          cells[Tuple.Create((int)BitConverter.ToUInt16(stream, data), (int)BitConverter.ToUInt16(stream, data + 2))] = BitConverter.ToDouble(stream, data + 6);
        else if (type == 0x27E)
        {
          int rk = BitConverter.ToInt32(stream, data + 6);
          double value = (rk & 2) != 0 ? rk >> 2 : BitConverter.Int64BitsToDouble((long)(rk & ~3) << 32);
          cells[Tuple.Create((int)BitConverter.ToUInt16(stream, data), (int)BitConverter.ToUInt16(stream, data + 2))] = (rk & 1) != 0 ? value / 100 : value;
        }
      }
      return cells;
    }

    // An XLS STYLE record of a user-defined style: the name is written as the record reader reads it (a 16-bit character
    // count, a flags byte, the characters), within the record's declared size.
    [Fact]
    public void XlsStyleRecordOfAUserStyleReadsBackWithItsName()
    {
      var style = new DataImportWizards.StyleRecord { Index = 21 };
      style.SetUserDefined(true);
      style.SetUserString("Totals");
      var stream = new MemoryStream();
      style.Save(stream);
      stream.Position = 0;
      var read = (DataImportWizards.StyleRecord)DataExport.Excel.BiffRecord.FromStream(stream);
      Assert.Equal(stream.Length, stream.Position);
      Assert.True(read.GetUserDefined());
      Assert.Equal("Totals", read.GetUserString());

      // The Style record writes the same form.
      var twin = new DataExport.Excel.Style { Index = 21, UserStyle = true, UserString = "Totals" };
      stream = new MemoryStream();
      twin.Save(stream);
      stream.Position = 0;
      Assert.Equal("Totals", new DataExport.Excel.Style(DataExport.Excel.BiffRecord.ReadRecord(stream)).UserString);
      Assert.Equal(stream.Length, stream.Position);
    }

    // An XLS SELECTION record of two ranges, read and written again, gives the same bytes: its declared size counts both.
    [Fact]
    public void XlsSelectionRecordOfTwoRangesIsWrittenAsItWasRead()
    {
      byte[] record = { 0x1D, 0x00, 21, 0x00, 3, 1, 0, 2, 0, 0, 0, 2, 0, 1, 0, 1, 0, 2, 2, 4, 0, 6, 0, 0, 3 };
      var selection = DataExport.Excel.BiffRecord.FromStream(new MemoryStream(record));
      var written = new MemoryStream();
      selection.Save(written);
      Assert.Equal(record, written.ToArray());
    }

    // Splits CSV text into rows of fields: a field in quotes may hold separators, line breaks and doubled quotes.
    private static List<string[]> SplitCsv(string text)
    {
      var rows = new List<string[]>();
      var fields = new List<string>();
      var field = new StringBuilder();
      bool quoted = false;
      text = text.TrimStart('\uFEFF');
      for (int i = 0; i < text.Length; i++)
      {
        char c = text[i];
        if (quoted)
        {
          if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
          else if (c == '"') quoted = false;
          else field.Append(c);
        }
        else if (c == '"') quoted = true;
        else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
        else if (c == '\r') { }
        else if (c == '\n') { fields.Add(field.ToString()); field.Clear(); rows.Add(fields.ToArray()); fields.Clear(); }
        else field.Append(c);
      }
      if (field.Length > 0 || fields.Count > 0) { fields.Add(field.ToString()); rows.Add(fields.ToArray()); }
      return rows;
    }

    // The PDF's cross-reference table, in a file of several pages: its subsection count and the trailer's /Size count the free
    // entry 0 with the object entries, each entry gives the offset where its object starts, and startxref gives the byte offset
    // of the "xref" keyword; each font's /Widths holds LastChar - FirstChar + 1 values.
    [Fact]
    public void PdfCrossReferenceTableAndFontWidthsMatchWhatIsWritten()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      using (new ProgramShell())
      {
        string pdf = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(Export(FileFormats.Pdf, folder, 100)));
        int xref = int.Parse(System.Text.RegularExpressions.Regex.Match(pdf, @"startxref\s+(\d+)\s+%%EOF\s*$").Groups[1].Value);
        Assert.StartsWith("xref", pdf.Substring(xref));
        var table = System.Text.RegularExpressions.Regex.Match(pdf.Substring(xref), @"^xref\r?\n0 (\d+)\r?\n((?:\d{10} \d{5} [fn]\s*\r?\n)*)trailer\s*<< /Size (\d+)");
        Assert.True(table.Success);
        int count = int.Parse(table.Groups[1].Value);
        Assert.Equal(count, System.Text.RegularExpressions.Regex.Matches(table.Groups[2].Value, @"\d{10} \d{5} [fn]").Count);
        Assert.Equal(count, int.Parse(table.Groups[3].Value));
        List<int> offsets = System.Text.RegularExpressions.Regex.Matches(table.Groups[2].Value, @"(\d{10}) \d{5} n")
          .Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        var objects = System.Text.RegularExpressions.Regex.Matches(pdf, @"(?m)^(\d+) 0 obj\s*(<< /Type /Page\b)?");
        Assert.True(objects.Cast<System.Text.RegularExpressions.Match>().Count(o => o.Groups[2].Success) > 1);
        Assert.Equal(objects.Count, offsets.Count);
        foreach (System.Text.RegularExpressions.Match o in objects)
          Assert.Equal(o.Index, offsets[int.Parse(o.Groups[1].Value) - 1]);
        var fonts = System.Text.RegularExpressions.Regex.Matches(pdf, @"/FirstChar (\d+)\s+/LastChar (\d+)\s+/Widths \[([^\]]*)\]");
        Assert.NotEmpty(fonts);
        foreach (System.Text.RegularExpressions.Match font in fonts)
          Assert.Equal(int.Parse(font.Groups[2].Value) - int.Parse(font.Groups[1].Value) + 1,
            font.Groups[3].Value.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
      }
      Directory.Delete(folder, true);
    }

    // An Access export of a column whose type has no Access type (a colour column whose schema keeps its type, exported
    // through its type converter) fails with the unknown-type error before the database file is made, so no empty file is
    // left behind to be taken later for one that already has its password.
    [Fact]
    public void AccessExportOfAColumnTypeWithNoAccessTypeFailsBeforeMakingTheFile()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Colour", typeof(System.Drawing.Color));
      table.Rows.Add(System.Drawing.Color.Red);
      Devart.SytaTor.Data.DataTableExtensions.GetInfo(table).Schema = new DataTableReader(table).GetSchemaTable();
      using (new ProgramShell())
      {
        var export = new DataExport.Access.AccessExport();
        export.Options.SetDefaults();
        export.Options.Path = Path.Combine(folder, "items.mdb");
        export.DataSource = table;
        var error = Assert.Throws<ArgumentException>(() => export.Execute("Items"));
        Assert.Equal(DataExportImportSR.UnknownDataType, error.Message);
        Assert.False(File.Exists(export.Options.Path));
      }
      Directory.Delete(folder, true);
    }

    // A double that is not a number or is infinite is written as a JSON string, so the file still parses as JSON.
    [Fact]
    public void JsonExportOfNaNAndInfinityParsesAsJson()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Value", typeof(double));
      table.Rows.Add(double.NaN);
      table.Rows.Add(double.PositiveInfinity);
      table.Rows.Add(2.5);
      using (new ProgramShell())
      {
        JArray json = JArray.Parse(File.ReadAllText(ImportTests.Export(new DataExport.Text.JsonExport(), table, Path.Combine(folder, "items.json"))));
        Assert.Equal(JTokenType.String, json[0]["Value"].Type);
        Assert.Equal(JTokenType.String, json[1]["Value"].Type);
        Assert.Equal(2.5, (double)json[2]["Value"]);
      }
      Directory.Delete(folder, true);
    }

    // DBF under a culture whose calendar is not Gregorian (Thai Buddhist): the date field holds the Gregorian date.
    [Fact]
    public void DbfExportWritesGregorianDatesUnderAThaiCalendar()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Created", typeof(DateTime));
      table.Rows.Add(Created);
      CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
      var thai = new CultureInfo("th-TH");
      thai.DateTimeFormat.Calendar = new ThaiBuddhistCalendar();
      System.Threading.Thread.CurrentThread.CurrentCulture = thai;
      try
      {
        using (new ProgramShell())
        {
          byte[] dbf = File.ReadAllBytes(ImportTests.Export(new DataExport.Dbf.DbfExport(), table, Path.Combine(folder, "items.dbf")));
          int headerLength = BitConverter.ToUInt16(dbf, 8);
          Assert.Equal("20240305", Encoding.ASCII.GetString(dbf, headerLength + 1, 8));
        }
      }
      finally
      {
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
      }
      Directory.Delete(folder, true);
    }

    // XLSX: a bit column is written with the true/false texts of the export's options ("true;false" by default), not the
    // value's own text.
    [Fact]
    public void XlsxExportWritesBooleansWithTheOptionsTexts()
    {
      string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string)).MaxLength = 50;
      table.Columns.Add("Active", typeof(bool));
      table.Rows.Add("a", true);
      table.Rows.Add("b", false);
      WizardTests.SetServerSchema(table, SqlDbType.NVarChar, SqlDbType.Bit);
      using (new ProgramShell())
      {
        var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
        var export = new DataExport.Export(ServiceManager.GetContainer(connection.Provider)) { ExportFormat = FileFormats.Excel2007, ConnectionSupport = connection };
        export.SetDataSource(table, true);
        string file = Path.Combine(folder, "items.xlsx");
        export.Execute(file);
        using (SpreadsheetDocument xlsx = SpreadsheetDocument.Open(file, false))
        {
          WorkbookPart book = xlsx.WorkbookPart;
          var strings = book.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
          var texts = book.WorksheetParts.First().Worksheet.Descendants<Cell>().Where(c => c.CellReference.Value.StartsWith("B"))
            .Select(c => c.DataType?.Value == CellValues.SharedString ? strings[int.Parse(c.CellValue.Text)] : c.CellValue?.Text).ToList();
          Assert.Equal(new[] { "Active", "true", "false" }, texts.Skip(texts.IndexOf("Active")));
        }
      }
      Directory.Delete(folder, true);
    }
  }
}
