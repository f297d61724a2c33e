/*
 * Adapts the XML option storage to a single stream and adds writing of nested option groups. The
 * stream constructors pass a reader that resolves no external resources and a UTF-8 writer on that
 * stream. Only these constructors mark the writer to be closed on Dispose.
 */
using System;
using System.IO;
using System.Xml;


namespace Devart.Shell.Common.ObjectSerializer {
  public class XmlStorage : XmlStorageGeneral {

    private bool autoCloseXmlOut;

    /// <summary>
    /// Initializes XmlStorage
    /// </summary>
    /// <param name="stream">Stream for serialization.</param>
    public XmlStorage(Stream stream)
      : this(stream, XmlStorageNamingConvention.Attribute) {
    }

    public XmlStorage(Stream stream, XmlStorageNamingConvention convention)
      : base(CreateReader(stream), new XmlTextWriter(stream, System.Text.Encoding.UTF8), convention) {
      autoCloseXmlOut = true;
    }
    /// <summary>
    /// Initializes XmlStorage
    /// </summary>
    /// <param name="xmlIn">Xml reader for deserialization.</param>
    /// <param name="xmlOut">Xml writer for serialization.</param>
    public XmlStorage(XmlReader xmlIn, XmlWriter xmlOut)
      : this(xmlIn, xmlOut, XmlStorageNamingConvention.Attribute) {
    }

    public XmlStorage(XmlReader xmlIn, XmlWriter xmlOut, XmlStorageNamingConvention convention)
      : base(xmlIn, xmlOut, convention) {
    }

    private static XmlTextReader CreateReader(Stream stream) {
      XmlTextReader reader = new XmlTextReader(stream);
      reader.XmlResolver = null;
      return reader;
    }

    /// <summary>
    /// Gets or sets option.
    /// </summary>
    public override object this[string name] {
      get {
        return base[name];
      }
      set {
        // With no writer, the value goes into the current cache level, so reading the same name
        // afterwards returns it.
        if (xmlOut == null) {
          this.Cache[name] = value;
        }
        else {
          IOptionGroup optGroup = value as IOptionGroup;
          // An IOptionGroup becomes a SubOptions element with a Name attribute, and the group
          // writes its own content inside it.
          if (optGroup != null) {
            xmlOut.WriteStartElement(SubOptionsXmlElement);
            xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);
            optGroup.Save(xmlOut);
            xmlOut.WriteEndElement();
          }
          else {
            base[name] = value;
          }
        }
      }
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // The Disposed check comes before base.Dispose sets the flag, so the writer is closed at
      // most once. A caller-supplied writer is never closed.
      if (disposing && !this.Disposed && xmlOut != null && autoCloseXmlOut)
        xmlOut.Close();
      base.Dispose(disposing);
    }
  }
}
