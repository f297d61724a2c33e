using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Devart.Shell.Tests;
using Devart.SytaTor.DataExport;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Devart.SytaTor.DataExportImport.Tests
{
  public class ExportTests
  {
    private const string Name = "a, \"quoted\"\nline";
    private static readonly DateTime Created = new DateTime(2024, 3, 5, 14, 30, 0);

    // One row: text with a comma, a quote and a line break; a number; a date; a null.
    private static DataTable MakeTable()
    {
      var table = new DataTable("Items");
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Amount", typeof(decimal));
      table.Columns.Add("Created", typeof(DateTime));
      table.Columns.Add("Note", typeof(string));
      table.Rows.Add(Name, 12.5m, Created, DBNull.Value);
      return table;
    }

    // Runs an export of the table to a file the way the export runs its format (IDataExport.Execute), with the format's
    // options at their defaults as the options service gives them.
    private static string Export<TOptions>(ExportBase<TOptions> export, string folder) where TOptions : ExportOptionGroup, new()
    {
      export.Options.SetDefaults();
      export.DataSource = MakeTable();
      string file = Path.Combine(folder, export.GetType().Name);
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
        List<string[]> csv = SplitCsv(File.ReadAllText(Export(new DataExport.Csv.CsvExport(), folder)));
        Assert.Equal(new[] { "Name", "Amount", "Created", "Note" }, csv[0]);
        Assert.Equal(Name, csv[1][0]);
        Assert.Equal(12.5m, decimal.Parse(csv[1][1], CultureInfo.InvariantCulture));
        Assert.Equal(Created, DateTime.Parse(csv[1][2], CultureInfo.InvariantCulture));
        Assert.Equal("", csv[1][3]);

        // JSON, through a JSON parser.
        var json = (JObject)JArray.Parse(File.ReadAllText(Export(new DataExport.Text.JsonExport(), folder)))[0];
        Assert.Equal(Name, (string)json["Name"]);
        Assert.Equal(12.5m, (decimal)json["Amount"]);
        Assert.Equal(Created, DateTime.Parse((string)json["Created"], CultureInfo.InvariantCulture));
        Assert.Equal("", (string)json["Note"]);

        // XML, through an XML parser: one element per row, one attribute per column.
        XElement row = XDocument.Load(Export(new DataExport.Xml.XmlExport(), folder)).Descendants().Single(e => e.Attribute("Name") != null);
        Assert.Equal(Name, (string)row.Attribute("Name"));
        Assert.Equal("12.5", (string)row.Attribute("Amount"));

        // Text table, HTML, RTF and PDF: the values stand in the file's text.
        string text = File.ReadAllText(Export(new DataExport.Text.TextExport(), folder));
        Assert.Contains("a, \"quoted\"", text);
        Assert.Contains("12.5", text);
        string html = WebUtility.HtmlDecode(File.ReadAllText(Export(new DataExport.Html.HtmlExport(), folder)));
        Assert.Contains("<td>a, \"quoted\"<br />line</td>", html);
        Assert.Contains("<td>12.5</td>", html);
        string rtf = File.ReadAllText(Export(new DataExport.Rtf.RtfExport(), folder));
        Assert.StartsWith("{\\rtf1", rtf.TrimStart('\uFEFF'));
        Assert.Contains("a, \"quoted\"", rtf);
        Assert.Contains("12.5", rtf);
        string pdf = Encoding.ASCII.GetString(File.ReadAllBytes(Export(new DataExport.Pdf.PdfExport(), folder)));
        // A PDF reader looks for the header within the first 1024 bytes (the writer puts its text encoding's mark first).
        Assert.InRange(pdf.IndexOf("%PDF-1.", StringComparison.Ordinal), 0, 1023);
        Assert.Contains("(a, \"quoted\") Tj", pdf);
        Assert.Contains("(12.5) Tj", pdf);
        Assert.EndsWith("%%EOF", pdf.TrimEnd());

        // DBF: the header's record count and field descriptors, then the record.
        byte[] dbf = File.ReadAllBytes(Export(new DataExport.Dbf.DbfExport(), folder));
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
      }
      Directory.Delete(folder, true);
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
  }
}
