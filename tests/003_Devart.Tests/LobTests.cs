using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.DataEditor.UI;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class LobTests
  {
    /// <summary>
    /// A large value is shown in the text, XML and hex views of the Data Viewer, saved to a file the way the
    /// viewer saves it and loaded back from the file: the bytes and the value come back unchanged.
    /// </summary>
    [Fact]
    public void LobShownInTextXmlAndHexViewsIsSavedAndLoadedBackByteForByte()
    {
      // The program's shell: its services, and the modules it loads (the text editors the views use).
      using var shell = new Devart.Shell.Tests.ProgramShell();
      string xml = "<root><item id=\"1\">text</item></root>";
      var lob = new Lob(false);
      lob.Initialize(xml);

      var text = new TextLobViewModel();
      text.LoadData(lob);
      Assert.Equal(xml, text.Value);
      var xmlModel = new XmlLobViewModel();
      xmlModel.LoadData(lob);
      Assert.Equal("<root>\n  <item id=\"1\">text</item>\n</root>", xmlModel.Value.Replace("\r\n", "\n"));
      var hex = new HexLobViewModel();
      hex.LoadData(lob);
      Assert.Equal(Encoding.UTF8.GetBytes(xml), (byte[])hex.Value);
      using (var view = text.GetView()) Assert.IsType<TextLobView>(view);
      using (var view = xmlModel.GetView()) Assert.IsType<TextLobView>(view);
      using (var view = hex.GetView()) Assert.IsType<HexLobView>(view);

      string path = Path.GetTempFileName();
      try
      {
        // A text or XML file is saved as text in the chosen encoding and loaded back as text.
        lob.Save(path, Encoding.UTF8, LobFormat.Text);
        byte[] saved = File.ReadAllBytes(path);
        var loaded = new Lob(false);
        loaded.Load(path, Encoding.UTF8, LobFormat.Unknown);
        Assert.Equal(xml, loaded.Value);
        loaded.Save(path, Encoding.UTF8, LobFormat.Text);
        Assert.Equal(saved, File.ReadAllBytes(path));

        // Any other file takes the raw bytes.
        byte[] bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        var blob = new Lob(true);
        blob.Initialize(bytes);
        hex.LoadData(blob);
        Assert.Equal(bytes, (byte[])hex.Value);
        blob.Save(path, Encoding.Default, LobFormat.Binary);
        Assert.Equal(bytes, File.ReadAllBytes(path));
        var loadedBlob = new Lob(true);
        loadedBlob.Load(path, Encoding.Default, LobFormat.Unknown);
        Assert.Equal(bytes, (byte[])loadedBlob.Value);
      }
      finally
      {
        File.Delete(path);
      }
    }

    /// <summary>
    /// Text that is no XML can't be shown in the XML view: the viewer shows its error view in its place.
    /// </summary>
    [Fact]
    public void XmlViewOfTextThatIsNoXmlShowsTheErrorView()
    {
      var lob = new Lob(false);
      lob.Initialize("<root><item></root>");
      var xml = new XmlLobViewModel();

      xml.LoadData(lob);

      Assert.False(xml.IsLobValueValid);
      using (var view = xml.GetView()) Assert.IsType<ErrorLobView>(view);
    }

    /// <summary>
    /// A value the column's type can't take (text that is no GUID in a uniqueidentifier column) is refused
    /// with the data editor's message; one it can take is converted to the column's type.
    /// </summary>
    [Fact]
    public void ValueTheTypedColumnRefusesGivesTheMessage()
    {
      var lob = new Lob(false);
      Guid guid = Guid.NewGuid();
      lob.Initialize(guid);

      MessageException error = Assert.Throws<MessageException>(() => lob.Value = "not a guid");

      Assert.Equal(DbErrorsRes.InvalidValue, error.Message);
      Guid other = Guid.NewGuid();
      lob.Value = other.ToString();
      Assert.Equal(other.ToString(), lob.Value);
    }

    /// <summary>
    /// A text value with characters beyond ASCII, shown in the hex view and applied back from it, keeps its text.
    /// </summary>
    [Fact]
    public void TextAppliedBackFromTheHexViewKeepsItsNonAsciiCharacters()
    {
      var lob = new Lob(false);
      lob.Initialize("Crème brûlée");
      var hex = new HexLobViewModel();
      hex.LoadData(lob);

      hex.ApplyChanges();

      Assert.Equal("Crème brûlée", lob.Value);
    }
  }
}
