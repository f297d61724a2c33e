/*
 * Serializes a database object model as an element named after its runtime class, with a Name
 * attribute, a Properties block and a References list. Property codes are bytes. Their element
 * names come from public constant byte fields on the model class, with the trailing Property
 * suffix removed, and the map is cached per object type. Property values and references go back
 * through the serialization context, so nested types use their own registered serializers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Devart.SytaTor;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class DbObjectModelSerializer : EnumerableSerializer
{
	/// <summary>
	/// Maps each DbObjectType to its table of property code to name, and is filled lazily by
	/// CreateNamesCache.
	/// </summary>
	private Dictionary<DbObjectType, Dictionary<byte, string>> _propNamesCache = new Dictionary<DbObjectType, Dictionary<byte,string>>();
	/// <summary>
	/// Turning off writeType keeps the References element free of a Type attribute.
	/// </summary>
	public DbObjectModelSerializer() : base(true, "Enumerable", "Item") { writeType = false; }

	public override void Write(XmlWriter writer, ISerializationContext context, object toWrite)
	{
		var model = (IDbObjectModel)toWrite;

		writer.WriteStartElement(model.GetType().Name);
		writer.WriteAttributeString("Name",model.Name);
		WriteProperties(writer, context, model);
		// A null item tag writes each reference directly under References, with no Item wrapper.
		Write(writer, context, model.References,"References", null);
		writer.WriteEndElement();
	}

	private string GetPropertyName(byte propertyCode, IDbObjectModel model)
	{
		Dictionary<byte, string> namesCache = null;
		if (_propNamesCache.TryGetValue(model.Type, out namesCache))
			return namesCache[propertyCode];

		return CreateNamesCache(model)[propertyCode];
	}

	private Dictionary<byte, string> CreateNamesCache(IDbObjectModel model)
	{
		var result = new Dictionary<byte, string>();
		foreach (var field in model.GetType().GetFields(BindingFlags.Public|BindingFlags.Static|BindingFlags.FlattenHierarchy).Where(f => f.FieldType == typeof(byte) && f.IsLiteral && !f.IsInitOnly))
			result.Add((byte)field.GetValue(null), field.Name.Substring(0, field.Name.Length - "Property".Length));

		// The key is the model's Type value, not its class, so classes that share a DbObjectType
		// share one table.
		_propNamesCache[model.Type] = result;
		return result;
	}

	/// <summary>
	/// A null property bag writes nothing, not even an empty Properties element.
	/// </summary>
	protected void WriteProperties(XmlWriter writer, ISerializationContext context, IDbObjectModel toWrite)
	{
		if (toWrite.Properties == null)
			return;

		writer.WriteStartElement("Properties");
		foreach (var key in toWrite.Properties)
		{
			writer.WriteStartElement(GetPropertyName(key, toWrite));
			object val = toWrite.Properties.GetProperty<object>(key);
			context.Write(writer, val);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the items of every member group in sequence, with no wrapping elements.
	/// </summary>
	protected void WriteMembers(XmlWriter writer, ISerializationContext context, IDbObjectModel toWrite)
	{
		if (toWrite.Members == null)
			return;

		foreach (var group in toWrite.Members)
			WriteItems(writer, context, group.Value, null);
	}
}
}
