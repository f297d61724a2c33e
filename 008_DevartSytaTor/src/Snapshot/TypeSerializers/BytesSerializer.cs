/*
 * Writes a byte array as a ByteSet element holding its Base64 text; for example, bytes 1, 2, 3
 * become AQID.
 */
using System;
using System.Xml;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class BytesSerializer : ITypeSerializer
{
	public void Write(XmlWriter writer, ISerializationContext context, object toWrite)
	{
		writer.WriteStartElement("ByteSet");
		writer.WriteString(Convert.ToBase64String((byte[])toWrite));
		writer.WriteEndElement();
	}
}
}
