/*
 * Models an xsd:attribute declaration read from a metadata reader row or copied. The reading
 * constructor passes the Qualified flag of scoped extended-id attributes to the reader's
 * any-content setting and registers a non-empty name as a declared namespace. Write emits the
 * start tag with the name, the resolved type, the owner's use attribute, form and a fixed or
 * default value, and leaves the element open.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data.Common;
using MetadataReading;
using SchemaCore;

namespace SchemaAttributes
{
	/// <summary>Represents a attribute declaration 'xsd:attribute'</summary>
	internal sealed class XmlAttributeSchema : SchemaComponent
	{
		/// <summary>
		/// Bits read from the inherited flags field through AttributeFlags.
		/// </summary>
		[Flags]
		private enum AttributeFlag
		{
			Fixed = 1,
			Qualified = 2
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(System.Xml.XmlWriter writer)
		{
			string typname = null;
			// A type is written only for non-references that have a base reference; a null
			// resolved name still suppresses the type attribute.
			bool bWriteTypRef = this.GetBaseReference() != null && !this.IsReference();
			if (bWriteTypRef)
			{
				typname = this.GetBaseReference().ResolveName();
			}
			writer.WriteStartElement("xsd:attribute");
			// The flag selects the name form, the same way it does for element declarations.
			writer.WriteAttributeString(GetNameAttributeName(), GetQualifiedName(bWriteTypRef, GetContext()));
			if (bWriteTypRef && typname != null)
			{
				writer.WriteAttributeString("type", typname);
			}
			if (this.GetOwner() != null)
			{
				this.GetOwner().WriteUseAttribute(writer);
			}
			// Attributes test the any-content setting, which the constructor fills from the
			// attribute Qualified bit, not the any-attribute setting used by elements.
			if (this.IsQualified() && !this.IsReference() && !GetContext().GetAllowsAnyContent() && !this.IsUnscoped())
			{
				writer.WriteAttributeString("form", "qualified");
			}
			bool bFixed = (this.AttributeFlags & AttributeFlag.Fixed) != 0;
			// The own default applies to non-references; otherwise the owner's default is used.
			// Fixed picks "fixed" over "default" in both cases.
			if (this.GetDefaultValue() != null && !this.IsReference())
			{
				writer.WriteAttributeString((bFixed ? "fixed" : "default"), this.GetDefaultValue());
			} 
			else if (this.GetOwner() != null && this.GetOwner().DefaultValue != null)
			{
				writer.WriteAttributeString((bFixed ? "fixed" : "default"), this.GetOwner().DefaultValue);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlAttributeSchema(XmlAttributeSchema obj) : base(obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlAttributeSchema(DbDataReader r, MetadataReaderBase schema) : base(r, schema)
		{
			if (this.IsExtendedId())
			{
				// Only scoped components report their Qualified bit.
				if (this.GetScopingComponentId() != 0)
				{
					schema.SetAllowsAnyContent((this.AttributeFlags & AttributeFlag.Qualified) != 0);
				}
				if (!String.IsNullOrEmpty(this.GetName()))
				{
					schema.AddDeclaredNamespace(this.GetName());
				}
			}
		}

		private AttributeFlag AttributeFlags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (AttributeFlag)flags;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			return new XmlAttributeSchema(this);
		}
	}
}
