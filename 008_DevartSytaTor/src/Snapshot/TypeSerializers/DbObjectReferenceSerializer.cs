/*
 * Writes an object reference as a Reference element with Type, Description and Name attributes.
 * When the reference has a parent, the parent's Reference element is nested inside it, so a chain
 * of parents becomes nested elements.
 */
using System;
using System.Xml;
using Devart.SytaTor;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class DbObjectReferenceSerializer : ITypeSerializer
{
	private readonly ISchemaObjectNameConverter _nameConverter;
	public DbObjectReferenceSerializer(ISchemaObjectNameConverter nameConverter)
	{
		_nameConverter = nameConverter;
	}

	public void Write(XmlWriter writer, ISerializationContext provider, object toWrite)
	{
		var model = (IDbObjectReference)toWrite;
		writer.WriteStartElement("Reference");
		writer.WriteAttributeString("Type",model.Type.ToString());
		writer.WriteAttributeString("Description",model.Description);
		writer.WriteAttributeString("Name",model.Name);

		// The recursion stops at the first reference that has no parent.
		if (model.Parent != null)
			Write(writer, provider, model.Parent);
		
		writer.WriteEndElement();
	}
}
}
