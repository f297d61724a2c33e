using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;


namespace Devart.Shell.Common.ObjectSerializer {
  /// <summary>
  /// Reads the entire input into a stack of dictionaries at construction; writes go straight to
  /// xmlOut. Reads see only the top level.
  /// </summary>
  public class XmlStorageGeneral : IObjectStorage, IDisposable {

    #region Constants

    // instance fields
    protected XmlWriter xmlOut;

    private bool disposed;
    protected XmlStorageNamingConvention nameConvention;

    /// <summary>
    /// The bottom dictionary holds the top-level input; each read-side OpenSubNode pushes one more
    /// level.
    /// </summary>
    Stack<Dictionary<string, object>> cacheStack = new Stack<Dictionary<string, object>>();

    // constant variables
    public static readonly string PropertyXmlElement = "PropertyValue";
    public static readonly string MemberNameXmlAtribute = "Name";
    protected const string NamespaceXml = "xml";
    protected const string SpaceAttribute = "space";
    protected const string TypeAttribute = "type";
    protected const string PreserveValue = "preserve";
    protected const string Base64Value = "base64Binary";
    protected const string SubOptionsXmlElement = "SubOptions";
    protected const string MemberValueXmlAtribute = "Value";
    #endregion

    /// <summary>
    /// Initializes XmlStorage
    /// </summary>
    /// <param name="xmlIn">Xml reader for deserialization.</param>
    /// <param name="xmlOut">Xml writer for serialization.</param>
    public XmlStorageGeneral(XmlReader xmlIn, XmlWriter xmlOut)
      : this(xmlIn, xmlOut, XmlStorageNamingConvention.Attribute) {
    }

    public XmlStorageGeneral(XmlReader xmlIn, XmlWriter xmlOut, XmlStorageNamingConvention convention) {
      this.nameConvention = convention;
      this.xmlOut = xmlOut;
      XmlTextReader xmlTextReader = xmlIn as XmlTextReader;

      // Significant mode keeps whitespace inside xml:space="preserve" values. The original mode is
      // restored even when parsing throws.
      WhitespaceHandling nativeWhitespaceHandling = WhitespaceHandling.None;
      try {
        if (xmlTextReader != null) {
          nativeWhitespaceHandling = xmlTextReader.WhitespaceHandling;
          xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
        }
        // A null reader pushes no level, so later reads through Cache throw
        // InvalidOperationException.
        Deserialize(xmlIn);
      }
      finally {
        if (xmlTextReader != null)
          xmlTextReader.WhitespaceHandling = nativeWhitespaceHandling;
      }
    }

    /// <summary>
    /// Returns storeage type
    /// </summary>
    public StorageType Type {
      get { return StorageType.Xml; }
    }

    #region IObjectStorage Members

    /// <summary>
    /// Gets or sets option.
    /// </summary>
    public virtual object this[string name] {
      get {
        object result = null;
        Cache.TryGetValue(name, out result);
        return result;
      }
      set {
        // Attribute gives <PropertyValue Name="x">v</PropertyValue>; Tag gives <x>v</x>, so with
        // Tag the names must be valid XML names.
        if (this.nameConvention == XmlStorageNamingConvention.Attribute) {
          xmlOut.WriteStartElement(PropertyXmlElement);
          xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);
        } else if (this.nameConvention == XmlStorageNamingConvention.Tag) {
          xmlOut.WriteStartElement(name);
        }

        // Strings and chars get xml:space="preserve" so edge whitespace survives a read. byte[] is
        // tagged base64Binary and encoded, e.g. {1,2,3} becomes "AQID".
        if (value is string || value is char)
          xmlOut.WriteAttributeString(NamespaceXml, SpaceAttribute, null, PreserveValue);
        else if (value is byte[]) {
          xmlOut.WriteAttributeString(NamespaceXml, TypeAttribute, null, Base64Value);
          value = Convert.ToBase64String((byte[])value);
        }

        // A Guid is written in its default hyphenated form and comes back as a string.
        object writeValue = (value is Guid) ? ((Guid)value).ToString() : value;
        xmlOut.WriteValue(writeValue);

        xmlOut.WriteEndElement();
      }
    }

    /// <summary>
    /// Method checks whether options contains the option with the specified name. 
    /// </summary>
    /// <param name="name">Required option name</param>
    public bool Contains(string name) {
      return Cache.ContainsKey(name);
    }

    /// <summary>
    /// Opens subsection for serialization.
    /// If subsection does not exists it will be created.
    /// </summary>
    /// <param name="name">Subsection name</param>
    /// <param name="createNew">Whether or not to create new subsection</param>
    public void OpenSubNode(string name, bool createNew) {
      if (createNew) {
        xmlOut.WriteStartElement(SubElementName);
        xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);
      }
      else {
        // The entry must be a string, such as stored SubOptions XML; a missing entry throws
        // KeyNotFoundException.
        string stringFromXml = (string)this[name];
        if (stringFromXml == null)
          throw new KeyNotFoundException();
        XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(stringFromXml));
        xmlTextReader.XmlResolver = null;
        // the first step is to move one element ahead
        // due to in case of attribute node, cursor would be on that node
        // we need to move on for proper deserialization.
        xmlTextReader.MoveToContent();
        // currentElement node may be an attribute. We move one step ahead.
        xmlTextReader.Read();      
        // Pushes a new cache level, so the indexer reads inside the subnode until CloseSubNode.
        Deserialize(xmlTextReader);
      }
    }

    /// <summary>
    /// This method must be called after OpenSubNode when 
    /// all options within the subsection were serialized.
    /// </summary>
    public void CloseSubNode() {
      // With more than one level this ends a read-side subnode. At the bottom level it instead
      // closes the element opened by OpenSubNode(name, true).
      if (cacheStack.Count > 1)
        cacheStack.Pop();
      else
        xmlOut.WriteEndElement();
    }

    /// <summary>
    /// Returns children names
    /// </summary>
    public string[] GetChildrenNames() {
      // Names come from the current level only.
      string[] result = new string[Cache.Keys.Count];
      Cache.Keys.CopyTo(result, 0);
      return result;
    }

    private void Deserialize(XmlReader xmlIn) {
      if (xmlIn == null)
        return;

      cacheStack.Push(new Dictionary<string, object>());
      object name = null;
      object value = null;

      // Stops at the enclosing end element or the end of input; every Read* call below advances
      // past the element it consumed.
      while (!xmlIn.EOF && xmlIn.NodeType != XmlNodeType.EndElement) {
        // SubOptions elements are kept whole, as outer XML under their Name, and parsed only when
        // opened.
        if (xmlIn.Name == SubOptionsXmlElement) {
          name = xmlIn.GetAttribute(MemberNameXmlAtribute);
          value = xmlIn.ReadOuterXml();
        }
        else {
          if (this.nameConvention == XmlStorageNamingConvention.Attribute) {
            name = xmlIn.GetAttribute(MemberNameXmlAtribute);
          } else if (this.nameConvention == XmlStorageNamingConvention.Tag) {
            name = xmlIn.Name;
          }

          // Matches the xml:type attribute the setter writes, ignoring case.
          if (string.Compare(xmlIn.GetAttribute("xml:type"), Base64Value, StringComparison.InvariantCultureIgnoreCase) == 0) {
            value = Convert.FromBase64String(xmlIn.ReadElementContentAsString());
          }
          else {
            // Untyped content comes back as a string, so only base64 entries return as anything
            // other than strings.
            value = xmlIn.ReadElementContentAsObject();
          }
        }
        // Elements without a name are consumed and dropped; a duplicate name makes Dictionary.Add
        // throw ArgumentException.
        if (name != null && value != null) {
          Cache.Add((string)name, value);
        }
      }
    }

    /// <summary>
    /// Only marks the instance disposed; subclasses release their resources first, then call this.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      this.disposed = true;
    }

    public void Dispose() {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion

    protected Dictionary<string, object> Cache {
      get {
        return cacheStack.Peek();
      }
    }

    /// <summary>
    /// Subclasses may rename the write-side subnode element, but Deserialize recognizes only
    /// SubOptions.
    /// </summary>
    protected virtual string SubElementName {
      get {
        return SubOptionsXmlElement;
      }
    }

    protected bool Disposed {
      get {
        return this.disposed;
      }
    }
  }
}
