using System.Xml;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.SqlTypes;
using Devart.Shell;
using Devart.SytaTor.DataEditor;
using Devart.SytaTor.SqlServer.Editors;
using Microsoft.SqlServer.Types;
using Xunit;

namespace Devart.SytaTor.SqlServer.Tests
{
  public class SqlCellEditorTests
  {
    /// <summary>
    /// The SQL Server table adapter gives a column of a CLR type (here hierarchyid) its cell editor: it parses typed
    /// text with the type's Parse, shows the value as text, and refuses text the type can't parse with the parser's
    /// message. (Resolved from the program's container the adapter also asks for the SQL Server name converter, which
    /// part 007 registers; without a container it makes its editors all the same.)
    /// </summary>
    [Fact]
    public void ClrTypeEditorParsesAndFormatsItsTypeAndRefusesMalformedText()
    {
      DataEditorTableAdapter adapter = new Devart.SytaTor.DataEditor.SqlServer.SqlDataEditorTableAdapter(null);
      var editor = (RepositoryItemClrTypeEdit)adapter.CreateRepositoryEditor(RepositoryEditorType.TableValued, typeof(SqlHierarchyId));

      object value = editor.ConvertToProviderValue("/1/2/");

      Assert.IsType<SqlHierarchyId>(value);
      Assert.Equal("/1/2/", editor.GetDisplayText(new DevExpress.Utils.FormatInfo(), value));
      MessageException error = Assert.Throws<MessageException>(() => editor.ConvertToProviderValue("1/2"));
      Assert.Equal(error.InnerException.Message, error.Message);
    }

    /// <summary>
    /// The large value of an xml column takes typed text as an XML value and shows it back; malformed XML is
    /// refused while it is entered, with the parser's message.
    /// </summary>
    [Fact]
    public void XmlCellValueIsParsedAndMalformedXmlRefused()
    {
      var data = new SqlLobData(SqlType.Xml);

      data.Value = "<a><b>1</b></a>";

      Assert.IsType<SqlXml>(data.Value);
      Assert.Equal("<a><b>1</b></a>", SqlLobData.ToDisplayString(data.Value));
      Assert.Equal(LobFormat.Xml, data.DetectedFormat);
      MessageException error = Assert.Throws<MessageException>(() => data.Value = "<a><b>1</a>");
      Assert.IsType<XmlException>(error.InnerException);
    }

    /// <summary>
    /// A table without the query's schema (the base adapter then makes it read-only) still gets its editors: its
    /// date and time column gets the date and time editor with milliseconds.
    /// </summary>
    [Fact]
    public void DateTimeColumnOfATableWithoutSchemaGetsTheMillisecondEditor()
    {
      var adapter = new Devart.SytaTor.DataEditor.SqlServer.SqlDataEditorTableAdapter(null);
      var table = new SqlDataTable();
      table.Columns.Add("Published", typeof(System.DateTime));

      adapter.SetAdditionalProperties(table);

      Assert.IsType<Devart.Shell.Controls.RepositoryItemDateTimeEdit>(table.Columns["Published"].ExtendedProperties["Editor"]);
    }
  }
}
