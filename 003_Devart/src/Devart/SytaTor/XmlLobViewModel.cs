/*
 * Feeds the text editor an indented copy of the XML value: the raw string is parsed, rewritten
 * with indentation into a memory stream and read back as text. An empty or missing value reaches
 * LoadXml as an empty string, fails to parse and surfaces as LobFormatException, which the base
 * loader turns into an invalid state.
 */
using System;
using Devart.Shell;
using System.IO;
using System.Text;
using System.Xml;

namespace Devart.SytaTor
{
  internal class XmlLobViewModel : TextLobViewModel
  {
    private string prettyXml = string.Empty;

    public XmlLobViewModel()
      : base(TextEditorType.Xml)
    { }
    
    public override LobFormat NativeFormat
    {
      get { return LobFormat.Xml; }
    }

    protected override object GetFormattedValue()
    {
      using (MemoryStream stream = new MemoryStream())
      using (XmlTextWriter w = new XmlTextWriter(stream, Encoding.Unicode))
      {
        var xDoc = new XmlDocument();
	try 
	{
        xDoc.LoadXml((string)base.GetFormattedValue());
        w.Formatting = System.Xml.Formatting.Indented;
        xDoc.WriteContentTo(w);
        w.Flush();
        stream.Flush();
        // Rewinding is needed because writing leaves the position at the end, where the reader
        // would find nothing.
        stream.Position = 0;
        StreamReader reader = new StreamReader(stream);
        return reader.ReadToEnd();
	}
	catch(ArgumentNullException)
	{
	  throw new LobFormatException();
	}
	catch(XmlException)
	{
	  throw new LobFormatException();
	}
      }
    }
  }
}
