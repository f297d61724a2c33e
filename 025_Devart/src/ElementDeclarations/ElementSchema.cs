/*
 * Models an xsd:element declaration built from a metadata reader row, or copied from another
 * instance. The reading constructor takes the derivation code from the row and, for extended ids,
 * passes the Qualified flag and the element name to the reader. The type component is attached
 * later through Declaration. Write then emits the element's start tag and every attribute that the
 * inherited flags, the attached type, the owner and the context select. It leaves the element
 * open.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data.Common;
using MetadataReading;
using SchemaCore;
using XmlSchemaModel;

namespace ElementDeclarations
{
	/// <summary>Represents a element declaration 'xsd:element'</summary>
	internal sealed class ElementSchema : SchemaComponent
	{
		/// <summary>
		/// Bit values read from the inherited flags field through ElementFlags; Write tests them to
		/// choose form, nillable, abstract, block, final and fixed versus default.
		/// </summary>
		[Flags]
		private enum ElementFlag
		{
			Fixed = 1,
			Abstract = 2,
			Nillable = 8,
			Qualified = 16,
			BlockExtension = 32,
			BlockRestriction = 64,
			BlockSubstitution = 128,
			FinalExtension = 256,
			FinalRestriction = 512
		}

		/// <summary>
		/// Named type written as the type attribute; null after reading from a row until
		/// Declaration sets it.
		/// </summary>
		SchemaTypeComponent tiSchemaType = null;
		/// <summary>
		/// First character of the row's derivation column; only 'S' has an effect, making Write
		/// emit substitutionGroup.
		/// </summary>
		readonly char cDerivation;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ElementSchema(ElementSchema obj) : base(obj)
		{
			tiSchemaType = obj.tiSchemaType;
			cDerivation = obj.cDerivation;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ElementSchema(DbDataReader r, MetadataReaderBase schema) : base (r, schema)
		{
			// The column must hold a non-empty string, or the cast or the [0] index throws.
			cDerivation = ((string)r["derivation"])[0];
			tiSchemaType = null;
			if (this.IsExtendedId())
			{
				// Only scoped extended-id elements report their Qualified bit to the reader,
				// through SetAllowsAnyAttribute.
				if (this.GetScopingComponentId() != 0)
				{
					schema.SetAllowsAnyAttribute((this.ElementFlags & ElementFlag.Qualified) != 0);
				}
				if (!String.IsNullOrEmpty(this.GetName()))
				{
					schema.AddDeclaredNamespace(this.GetName());
				}
			}
		}

		public SchemaTypeComponent Declaration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return tiSchemaType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.tiSchemaType = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(System.Xml.XmlWriter writer)
		{
			// True only when a named type is attached and this is not a reference; it picks the
			// name form and whether the type attribute follows.
			bool bWriteTypeRef = (this.tiSchemaType != null && !String.IsNullOrEmpty(this.tiSchemaType.GetName()) && !this.IsReference());
			writer.WriteStartElement("xsd:element");
			writer.WriteAttributeString(GetNameAttributeName(), GetQualifiedName(bWriteTypeRef, GetContext()));
			if (this.tiSchemaType != null && !String.IsNullOrEmpty(this.tiSchemaType.GetName()) && !this.IsReference())
			{
				writer.WriteAttributeString("type", this.tiSchemaType.GetQualifiedName(false, GetContext()));
			}
			if (this.GetOwner() != null)
			{
				this.GetOwner().WriteAttributes(writer);
			}
			if (!this.IsReference())
			{
				// The form attribute needs the element qualified, the context's any-attribute
				// setting off and the element scoped.
				if (this.IsQualified() && !GetContext().GetAllowsAnyAttribute() && !this.IsUnscoped())
				{
					writer.WriteAttributeString("form", "qualified");
				}
				if ((this.ElementFlags & ElementFlag.Nillable) != 0)
				{
					writer.WriteAttributeString("nillable", "true");
				}
				// Both Abstract and Qualified must be set; Abstract alone writes nothing.
				if ((this.ElementFlags & (ElementFlag.Abstract | ElementFlag.Qualified)) ==
					(ElementFlag.Abstract | ElementFlag.Qualified))
				{
					writer.WriteAttributeString("abstract", "true");
				}
			}
			// Unlike most attributes here, substitutionGroup is written for references too.
			if (this.cDerivation == 'S')
			{
				writer.WriteAttributeString("substitutionGroup", this.GetBaseReference().ResolveName());
			}

			if (!this.IsReference())
			{
				// The block value joins the set bits in a fixed order:
				// BlockExtension|BlockSubstitution (32|128) gives "extension substitution", while
				// all three bits (224) collapse to "#all".
				string blockDerv = "";
				if ((this.ElementFlags & (ElementFlag.BlockExtension | ElementFlag.BlockRestriction |
					ElementFlag.BlockSubstitution)) == (ElementFlag.BlockExtension |
					ElementFlag.BlockRestriction | ElementFlag.BlockSubstitution))
				{
					blockDerv = "#all";
				}
				else
				{
					if ((this.ElementFlags & ElementFlag.BlockExtension) != 0)
					{
						blockDerv = "extension";
					}
					if ((this.ElementFlags & ElementFlag.BlockRestriction) != 0)
					{
						if (blockDerv.Length > 0)
						{
							blockDerv += " ";
						}
						blockDerv += "restriction";
					}
					if ((this.ElementFlags & ElementFlag.BlockSubstitution) != 0)
					{
						if (blockDerv.Length > 0)
						{
							blockDerv += " ";
						}
						blockDerv += "substitution";
					}
				}
				if (blockDerv.Length > 0)
				{
					writer.WriteAttributeString("block", blockDerv);
				}
			}
			// The element's own default is used unless this is a reference; otherwise the owner's
			// default is tried. In both cases the Fixed bit picks the attribute name, so a
			// reference with owner default "0" and Fixed set writes fixed="0".
			bool bFixed = (this.ElementFlags & ElementFlag.Fixed) != 0;
			if (!this.IsReference() && this.GetDefaultValue() != null)
			{
				writer.WriteAttributeString((bFixed ? "fixed" : "default"), this.GetDefaultValue());
			}
			else
			{
				if (this.GetOwner() != null && this.GetOwner().DefaultValue != null)
				{
					writer.WriteAttributeString((bFixed ? "fixed" : "default"), this.GetOwner().DefaultValue);
				}
			}
			// No final bit writes nothing; both bits (768) write "#all".
			switch (this.ElementFlags & (ElementFlag.FinalExtension | ElementFlag.FinalRestriction))
			{
				case ElementFlag.FinalExtension:
					writer.WriteAttributeString("final", "extension");
					break;
				case ElementFlag.FinalRestriction:
					writer.WriteAttributeString("final", "restriction");
					break;
				case (ElementFlag.FinalExtension | ElementFlag.FinalRestriction):
					writer.WriteAttributeString("final", "#all");
					break;
			}
		}

		private ElementFlag ElementFlags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (ElementFlag)flags;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			return new ElementSchema(this);
		}
	}
}
