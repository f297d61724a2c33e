/*
 * Holds one schema component read from a metadata row: its id, namespace key pair, name,
 * qualification, symbol-space letter, status flags, default value, and base and scoping ids. The
 * static Create reads the first character of the row's symbol_space column, picks the subclass to
 * build, and returns null for any other letter. The base Write and WriteAttributes write nothing,
 * so subclasses supply all output. The serial number, processed and reference markers, owner, base
 * reference and scoping id can still change after construction, and the copy constructor behind
 * Clone carries every field over.
 */
using System;
using System.Data.Common;
using System.Xml;
using AttributeGroups;
using ModelGroups;
using XmlSchemaModel;
using ElementDeclarations;
using WildcardNodes;
using SchemaAttributes;

namespace SchemaCore {
  using MetadataReaderBase = MetadataReading.MetadataReaderBase;
  using CodePointPair = CodePoints.CodePointPair;
  using ElementPlacement = ParticleOccurrence.ElementPlacement;
  using ReferenceNameResolver = ReferenceNaming.ReferenceNameResolver;

  internal class SchemaComponent:
    ICloneable
  {
    /// <summary>
    /// Raw value of the row's status column; SchemaTypeComponent reads it as ComplexTypeFlags bits.
    /// </summary>
    protected readonly int flags;
    private readonly MetadataReaderBase context;
    private readonly int componentId;
    private readonly CodePointPair namespaceKey;
    private readonly string name;
    private readonly string defaultValue;
    private readonly bool isQualified;
    /// <summary>
    /// First character of symbol_space, the same character Create switches on to choose the
    /// subclass.
    /// </summary>
    private readonly char symbolSpace;
    private int serialNumber;
    private bool processed;
    private bool isReference;
    private ReferenceNameResolver baseReference;
    private int baseComponentId;
    private int scopingComponentId;
    private ElementPlacement owner;


    /// <summary>
    /// Reference-typed fields such as context, owner and baseReference end up pointing at the same
    /// objects as the source's fields.
    /// </summary>
    protected SchemaComponent(
      SchemaComponent c)
    {
      namespaceKey = c.namespaceKey;
      componentId = c.componentId;
      name = c.GetName();
      isQualified = c.isQualified;
      symbolSpace = c.symbolSpace;
      context = c.context;
      baseComponentId = c.baseComponentId;
      scopingComponentId = c.scopingComponentId;
      flags = c.flags;
      baseReference = c.baseReference;
      owner = c.owner;
      defaultValue = c.defaultValue;
      serialNumber = c.serialNumber;
      processed = c.processed;
      isReference = c.isReference;
      }


    protected SchemaComponent(DbDataReader c,
      MetadataReaderBase s)
    {
      // These unboxing casts need the exact column types, a long for is_qualified, and a DBNull in
      // any of these columns throws InvalidCastException.
      componentId = (int)c["xml_component_id"];
      namespaceKey = new CodePointPair(
        (int)c["xml_collection_id"],
        (int)c["xml_namespace_id"]);
      isQualified = (long)c["is_qualified"] != 0;
      // An empty symbol_space string makes the [0] index throw.
      symbolSpace = ((string)c["symbol_space"])[0];
      flags = (int)c["status"];

      context = s;
      // Each nullable column is read only when not DBNull; otherwise the field keeps its default,
      // null for strings or 0 for ids, and a scoping id of 0 makes IsUnscoped true.
      var i = c.GetOrdinal("name");
      if (!c.IsDBNull(i)) {
        name = (string)c["name"];
      }
      i = c.GetOrdinal("base_xml_component_id");
      if (!c.IsDBNull(i)) {
        baseComponentId = c.GetInt32(i);
      }
      i = c.GetOrdinal("scoping_xml_component_id");
      if (!c.IsDBNull(i)) {
        scopingComponentId = c.GetInt32(i);
      }
      i = c.GetOrdinal("defval");
      if (!c.IsDBNull(i)) {
        defaultValue = c.GetString(i);
      }
      serialNumber = 1;
    }


    /// <summary>
    /// Builds a component from just an id and reader; name and default value are empty strings
    /// rather than null, and base and scoping ids stay 0, so the component counts as unscoped.
    /// </summary>
    public SchemaComponent(
      int c,
      MetadataReaderBase s)
    {
      name = "";
      componentId = c;
      context = s;
      defaultValue = "";
      serialNumber = 1;
      }


    /// <summary>
    /// Ids up to 65535 are always qualified through the reader's QualifyName using the End of the
    /// namespace key; extended ids get a prefix only when c is false, the component is qualified,
    /// and it is either a reference or a non-element whose name the reader declared as a namespace,
    /// otherwise the bare name is returned.
    /// </summary>
    public string GetQualifiedName(
      bool c,
      MetadataReaderBase s)
    {
      if (IsExtendedId() == false) {
        return s.QualifyName(
          GetNamespaceKey().End, GetName());
      }
      if (c == false) {
        if (isQualified) {
          if (IsReference() ||
            (s.IsNamespaceDeclared(GetName())) &&
            !(this is ElementSchema)) {
            // Only the text after the first colon is used: if the prefix string were "xmlns:tns"
            // and the name "Order", the result is "tns:Order"; a prefix without a colon falls
            // through to the bare name.
            var c2 = s.GetNamespacePrefix(namespaceKey);
            if (!string.IsNullOrEmpty(c2)) {
              var i = c2.IndexOf(':');
              if (i >= 0) {
                return c2.Substring(i + 1)
                  + ":" + GetName();
              }
            }
          }
        }
      }
      return GetName();
    }


    /// <summary>
    /// References are written with a "ref" attribute, declarations with "name".
    /// </summary>
    public string GetNameAttributeName()
    {
      if (IsReference()) {
        return "ref";
      }
      return "name";
    }


    public int GetSerialNumber()
    {
      return serialNumber;
    }


    public void SetSerialNumber(int c)
    {
      serialNumber = c;
    }


    public CodePointPair GetNamespaceKey()
    {
      return namespaceKey;
    }


    /// <summary>
    /// Example: id 65536 is extended, 65535 is not; SchemaNode treats extended children as needing
    /// a wrapper.
    /// </summary>
    public bool IsExtendedId()
    {
      return componentId > ushort.MaxValue;
    }


    public bool IsReference()
    {
      return isReference;
    }


    public void SetReference(bool c)
    {
      isReference = c;
    }


    public bool IsProcessed()
    {
      return processed;
    }


    public void SetProcessed(bool c)
    {
      processed = c;
    }


    public bool IsUnscoped()
    {
      return scopingComponentId == 0;
    }

    public bool IsQualified()
    {
      return isQualified;
    }


    /// <summary>
    /// An unscoped component reports no owner even after SetOwner was called.
    /// </summary>
    public ElementPlacement GetOwner()
    {
      if (IsUnscoped())
        return null;
      return owner;
    }

    public void SetOwner(ElementPlacement c)
    {
      owner = c;
    }

    /// <summary>
    /// Letters map as M group, G attribute group, A attribute, E element, N wildcard, T type;
    /// callers must handle the null returned for any other letter.
    /// </summary>
    public static SchemaComponent Create(
      DbDataReader c, MetadataReaderBase s)
    {
      switch (((string)c["symbol_space"])[0]) {
      case 'M':
        return new GroupSchema(c, s);
      case 'G':
        return new AttributeGroupSchema(c, s);
      case 'A':
        return new XmlAttributeSchema(c, s);
      case 'E':
        return new ElementSchema(c, s);
      case 'N':
        return new WildcardElement(c, s);
      case 'T':
        return new SchemaTypeComponent(c, s);
      }
      return null;
    }

    public string GetName()
    {
      return name;
    }


    public char GetSymbolSpace()
    {
      return symbolSpace;
    }


    public int GetBaseComponentId()
    {
      return baseComponentId;
    }


    public int GetScopingComponentId()
    {
      return scopingComponentId;
    }


    public void SetScopingComponentId(int c)
    {
      scopingComponentId = c;
    }


    public int GetComponentId()
    {
      return componentId;
    }


    public void SetAnnotation(ReferenceNameResolver c)
    {
      baseReference = c;
    }


    /// <summary>
    /// SchemaNode.WriteTo calls Write before writing the children and WriteAttributes after them.
    /// </summary>
    public virtual void Write(
      XmlWriter c)
    {
    }


    public virtual void WriteAttributes(
      XmlWriter c)
    {
    }


    protected MetadataReaderBase GetContext()
    {
      return context;
    }


    protected ReferenceNameResolver GetBaseReference()
    {
      return baseReference;
    }


    protected string GetDefaultValue()
    {
      return defaultValue;
    }


    /// <summary>
    /// Returns a plain SchemaComponent, so a subclass keeps its own type through Clone only by
    /// overriding it, as SchemaTypeComponent does.
    /// </summary>
    public virtual object Clone()
    {
      return new SchemaComponent(this);
    }
  }
}
