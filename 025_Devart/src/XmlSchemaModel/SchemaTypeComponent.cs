/*
 * Models a schema type definition and writes it as xsd:complexType or xsd:simpleType. The kind
 * letter selects the shape: 'K' and 'C' are complex ('C' with simple content), 'L' a list, 'U' a
 * union, and any other letter a plain simple type. The derivation letter 'R' or 'X' opens a
 * restriction or extension element. Write opens elements without closing them and relies on
 * SchemaNode.WriteTo to close them after the children. WriteAttributes then writes the facet list
 * inside those still-open elements.
 */
using System;
using System.Collections.Generic;

namespace XmlSchemaModel {
  using MetadataReaderBase = MetadataReading.MetadataReaderBase;
  using FacetRestriction2 = FacetRestriction.FacetRestriction2;
  using SchemaComponent = SchemaCore.SchemaComponent;


  internal sealed class SchemaTypeComponent:
    SchemaComponent
  {
    /// <summary>
    /// Composite values combine single bits: BLOCK_ALL is 4|8, FINAL_ALL is 16|32, and FINAL is
    /// 32|64|128, which leaves out FINAL_EXTENSION.
    /// </summary>
    [Flags]
    internal enum ComplexTypeFlags
    {
      ABSTRACT = 1,
      MIXED = 2,
      BLOCK_EXTENSION = 4,
      BLOCK_RESTRICTION = 8,
      BLOCK_ALL = 12,
      FINAL_EXTENSION = 16,
      FINAL_RESTRICTION = 32,
      FINAL_ALL = 48,
      FINAL_LIST = 64,
      FINAL_UNION = 128,
      FINAL = 224
    }

    private readonly List<SchemaTypeComponent> memberComponents;
    private List<FacetRestriction2> attributes;
    private char kind;
    private char derivation;

    /// <summary>
    /// The facet list is shared with the source, while the member list is a new list holding the
    /// same member objects.
    /// </summary>
    public SchemaTypeComponent(
      SchemaTypeComponent c):
      base(c)
    {
      kind = c.kind;
      derivation = c.derivation;
      attributes = c.attributes;
      memberComponents = new List<SchemaTypeComponent>(
        c.memberComponents);
    }


    public SchemaTypeComponent(
      System.Data.Common.DbDataReader c,
      MetadataReaderBase s):
      base(c, s)
    {
      kind = ((string)c["kind"])[0];
      derivation = ((string)c["derivation"])[0];
      // Building a named type with an extended id registers its name as a declared namespace on
      // the reader, which GetQualifiedName later consults.
      if (IsExtendedId() && !string.IsNullOrEmpty(GetName())) {
        s.AddDeclaredNamespace(GetName());
      }
      memberComponents = new List<SchemaTypeComponent>();
    }


    public bool IsComplexType()
    {
      return GetKind() == 'K';
    }


    public bool HasSimpleContent()
    {
      return GetKind() == 'C';
    }


    public char GetDerivation()
    {
      return derivation;
    }


    public char GetKind()
    {
      return kind;
    }


    public List<FacetRestriction2> GetAttributes()
    {
      return attributes;
    }


    public void SetAttributes(
      List<FacetRestriction2> c)
    {
      attributes = c;
    }


    /// <summary>
    /// Skips a member whose component id is already present, using a linear search.
    /// </summary>
    public void AddMemberComponent(
      SchemaTypeComponent c)
    {
      if (memberComponents.Find(component =>
        component.GetComponentId() == c.GetComponentId())==null)
      {
        memberComponents.Add(c);
      }
    }


    public override void Write(
      System.Xml.XmlWriter c)
    {
      // A reference writes nothing here or in WriteAttributes, so only its declaration produces
      // output.
      if (IsReference())
        return;
      if (kind == 'K' ||
        kind == 'C') {
        c.WriteStartElement("xsd:complexType");
        if (!string.IsNullOrEmpty(GetName())) {
          c.WriteAttributeString(
            "name", GetName());
        }
        if (IsMixed()) {
          c.WriteAttributeString("mixed", "true");
        }
        if ((GetFlags() & ComplexTypeFlags.ABSTRACT) != 0) {
          c.WriteAttributeString("abstract", "true");
        }
        // The masked value 4, 8 or 12 picks one block value; 0 writes no attribute.
        switch (GetFlags() & ComplexTypeFlags.BLOCK_ALL) {
        case ComplexTypeFlags.BLOCK_EXTENSION:
          c.WriteAttributeString(
            "block", "extension");
          break;
        case ComplexTypeFlags.BLOCK_RESTRICTION:
          c.WriteAttributeString(
            "block", "restriction");
          break;
        case ComplexTypeFlags.BLOCK_ALL:
          c.WriteAttributeString(
            "block", "#all");
          break;
        }
        // Same pattern for final: 16, 32 or 48 pick a value, and 0 writes none.
        switch (GetFlags() & ComplexTypeFlags.FINAL_ALL) {
        case ComplexTypeFlags.FINAL_EXTENSION:
          c.WriteAttributeString(
            "final", "extension");
          break;
        case ComplexTypeFlags.FINAL_RESTRICTION:
          c.WriteAttributeString(
            "final", "restriction");
          break;
        case ComplexTypeFlags.FINAL_ALL:
          c.WriteAttributeString(
            "final", "#all");
          break;
        }
        // When mixed, the mixed attribute appears both on complexType and on this content element.
        if (kind == 'C') {
          c.WriteStartElement("xsd:simpleContent");
        }
        else {
          c.WriteStartElement("xsd:complexContent");
        }
        if (IsMixed()) {
          c.WriteAttributeString("mixed", "true");
        }
      }
      else {
        c.WriteStartElement("xsd:simpleType");
        if (!string.IsNullOrEmpty(GetName())) {
          c.WriteAttributeString(
            "name", GetName());
        }
        var n = "";
        // All three of the restriction, list and union bits give "#all"; otherwise the set bits
        // are joined by spaces, so flags 160 (32|128) give "restriction union".
        if ((GetFlags() &
          ComplexTypeFlags.FINAL) == ComplexTypeFlags.FINAL) {
          n = "#all";
        }
        else {
          if ((GetFlags() &
            ComplexTypeFlags.FINAL_RESTRICTION) != 0) {
            n = "restriction";
          }
          if ((GetFlags() &
            ComplexTypeFlags.FINAL_LIST) != 0) {
            if (n.Length > 0) {
              n += " ";
            }
            n += "list";
          }
          if ((GetFlags() &
            ComplexTypeFlags.FINAL_UNION) != 0) {
            if (n.Length > 0) {
              n += " ";
            }
            n += "union";
          }
        }
        if (n.Length > 0) {
          c.WriteAttributeString("final", n);
        }
      }
      // Any other derivation letter opens no derivation element, and the base attribute then lands
      // on the element opened before it.
      switch (derivation) {
      case 'R':
        c.WriteStartElement("xsd:restriction");
        break;
      case 'X':
        c.WriteStartElement("xsd:extension");
        break;
      }
      if (GetBaseReference() != null) {
        var d = GetBaseReference().ResolveName();
        if (!string.IsNullOrEmpty(d)) {
          c.WriteAttributeString("base", d);
        }
      }
      // Mixed types stop here, so the list or union step below is never reached for them.
      if (IsMixed())
        return;
      string j = null;
      switch (kind) {
      case 'L':
        c.WriteStartElement("xsd:list");
        j = "itemType";
        break;
      case 'U':
        c.WriteStartElement("xsd:union");
        j = "memberTypes";
        break;
      }
      // Only named members are listed, each qualified through GetQualifiedName with c false; if
      // none has a name the list or union element is still open but gets no attribute.
      if (j != null) {
        var sb = new System.Text.StringBuilder();
        foreach (SchemaTypeComponent h in memberComponents) {
          if (!string.IsNullOrEmpty(h.GetName())) {
            if (sb.Length > 0) {
              sb.Append(" ");
            }
            sb.Append(h.GetQualifiedName(false,
              GetContext()));
          }
        }
        if (sb.Length > 0) {
          c.WriteAttributeString(j, sb.ToString());
        }
      }
    }


    public override void WriteAttributes(
      System.Xml.XmlWriter c)
    {
      if (IsReference())
        return;
      // A type with no facet list set writes nothing after its children.
      if (attributes == null)
        return;
      foreach (FacetRestriction2 x in attributes) {
        x.WriteFacet(c);
      }
    }


    private ComplexTypeFlags GetFlags()
    {
      return (ComplexTypeFlags)flags;
    }


    private bool IsMixed()
    {
      return (GetFlags() & ComplexTypeFlags.MIXED) != 0;
    }


    public override object Clone()
    {
      return new SchemaTypeComponent(this);
    }
  }
}
