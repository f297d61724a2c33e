/*
 * Models an xsd:attributeGroup component, built from a data reader row or copied from another
 * instance. Write starts the xsd:attributeGroup element and emits only its name attribute, leaving
 * the element open for the content written after it.
 */
using System.Runtime.CompilerServices;
using System.Data.Common;
using MetadataReading;
using SchemaCore;

namespace AttributeGroups
{
	/// <summary>Represents an attribute group 'xsd:attributeGroup'</summary>
	internal sealed class AttributeGroupSchema : SchemaComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("xsd:attributeGroup");
			// A declaration writes the bare name; a reference asks for the qualified form.
			writer.WriteAttributeString(GetNameAttributeName(), GetQualifiedName(!this.IsReference(), GetContext()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeGroupSchema(AttributeGroupSchema obj) : base(obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeGroupSchema(DbDataReader r, MetadataReaderBase schema) : base(r, schema)
		{
		}
		
		/// <summary>
		/// Clone builds the new instance through the copy constructor above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			return new AttributeGroupSchema(this);
		}
	}
}
