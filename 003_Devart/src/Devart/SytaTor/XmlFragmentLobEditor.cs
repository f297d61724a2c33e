/*
 * Shows an XML fragment value indented: the text the base editor formats is parsed and written out
 * again with indentation, and text that fails to parse is reported as a LobFormatException.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;

    internal class XmlFragmentLobEditor : TextLobEditor
    {
        public XmlFragmentLobEditor() : base(TextEditorType.XML)
        {
        }
        public override LobFormat NativeFormat => LobFormat.XmlFragment;
        protected override object GetFormattedValue()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.Unicode))
                {
                    // A null XmlResolver keeps the parser from fetching any external resource the
                    // text refers to.
                    XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
                    try
                    {
                        xmlDocument.LoadXml((String)base.GetFormattedValue());
                        xmlTextWriter.Formatting = Formatting.Indented;
                        // WriteContentTo writes only the document's child nodes, so no XML
                        // declaration is put ahead of them.
                        xmlDocument.WriteContentTo(xmlTextWriter);
                        xmlTextWriter.Flush();
                        memoryStream.Flush();
                        // The stream is rewound so the reader starts at what was just written.
                        memoryStream.Position = 0;
                        StreamReader streamReader = new StreamReader(memoryStream);
                        String text = streamReader.ReadToEnd();
                        return text;
                    }
                    catch (ArgumentNullException)
                    {
                        throw new LobFormatException();
                    }
                    catch (XmlException)
                    {
                        throw new LobFormatException();
                    }
                }
            }
        }
    }
}
