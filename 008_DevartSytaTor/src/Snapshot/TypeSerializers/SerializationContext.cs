/*
 * Sends each value to a registered type serializer, chosen by the value's runtime class or the
 * nearest registered base class. When none is found, it writes the value's text instead.
 * Serializers receive this context so they can write nested values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Devart.SytaTor;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class SerializationContext : ISerializationContext
{
	private Dictionary<Type, ITypeSerializer> _typeSerializers;
	public SerializationContext()
	{
		_typeSerializers = new Dictionary<Type, ITypeSerializer>();
	}

	public void Write<T>(XmlWriter writer, T toWrite)
	{
		// A null value has no runtime type, so it goes straight to the fallback, where
		// Convert.ToString gives an empty string.
		var serializer = toWrite != null ? GetSerializer(toWrite.GetType()) : null;
		if (serializer == null)
			writer.WriteString(Convert.ToString(toWrite));
		else
			serializer.Write(writer, this, toWrite);
	}

	private ITypeSerializer GetSerializer(Type type)
	{
		ITypeSerializer serializer = null;
		while (type != null)
		{
            // For example, a subclass of DbObjectModel misses on its own class, then matches on
            // its base class.
            if (_typeSerializers.TryGetValue(type, out serializer))
                return serializer;
            type = type.BaseType;
        }
		return serializer;
	}

	public void Register<T>(ITypeSerializer serializer)
	{
		var type = typeof(T);
		// Interfaces are refused because the lookup walks only base classes and never checks
		// interfaces.
		if (type.IsInterface)
			throw new ArgumentException("Serialization does not support registration via interfaces");
        // Registering the same type again replaces the earlier serializer.
        _typeSerializers[type] = serializer;
    }
}
}
