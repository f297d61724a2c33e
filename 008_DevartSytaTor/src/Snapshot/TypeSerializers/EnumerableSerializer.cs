/*
 * Writes any enumerable as a caption element, optionally tagged with the collection's full type
 * name. Each item inside is serialized through the context and optionally wrapped in an item
 * element.
 */
using System;
using System.Xml;
using System.Collections;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class EnumerableSerializer : ITypeSerializer
{
	private readonly string _tagName;
	private readonly string _itemTag;
	/// <summary>
	/// Subclasses may change this after construction, as the model serializer does.
	/// </summary>
	protected bool writeType;
	public EnumerableSerializer(bool writeType = true, string tagName = "Enumerable", string itemTag = "Item")
	{
		this.writeType = writeType;
		_tagName = tagName;
		_itemTag = itemTag;
	}

	public virtual void Write(XmlWriter writer, ISerializationContext context, object toWrite)
	{
		Write(writer, context, (IEnumerable)toWrite, _tagName, _itemTag);
	}

	protected void Write(XmlWriter writer, ISerializationContext context, IEnumerable toWrite, string captionTag, string itemTag)
	{
		writer.WriteStartElement(captionTag);
		if (writeType)
			writer.WriteAttributeString("Type", toWrite.GetType().FullName);
		WriteItems(writer, context, toWrite, itemTag);
		writer.WriteEndElement();
	}

	/// <summary>
	/// An empty or null itemTag writes items back to back with no wrapper, and an empty collection
	/// yields only the caption element.
	/// </summary>
	protected void WriteItems(XmlWriter writer, ISerializationContext context, IEnumerable toWrite, string itemTag)
	{
		foreach (var item in toWrite)
		{
			if (!string.IsNullOrEmpty(itemTag))
				writer.WriteStartElement(itemTag);
			context.Write(writer, item);
			if (!string.IsNullOrEmpty(itemTag))
				writer.WriteEndElement();
		}
	}
}
}
