/*
 * Writes snapshot info as a SnapshotInfo element with one child element per field. The date and
 * version are formatted with the invariant culture, so the text does not depend on the machine's
 * locale.
 */
using System;
using System.Xml;
using Devart.SytaTor;
using System.Globalization;

namespace Devart.SytaTor.Snapshot.TypeSerializers
{
public class SnapshotInfoSerializer : ITypeSerializer
{
	public void Write(XmlWriter writer, ISerializationContext context, object toWrite)
	{
		var info = (ISnapshotInfo)toWrite;
		
		writer.WriteStartElement("SnapshotInfo");

		writer.WriteElementString("ServerName", info.ServerName);
		writer.WriteElementString("ServerVersion", info.ServerVersion);
		writer.WriteElementString("Date",info.Date.ToString(CultureInfo.InvariantCulture));
		writer.WriteElementString("DatabaseName", info.DatabaseName);
		writer.WriteElementString("SnapshotVersion", info.SnapshotVersion.ToString(CultureInfo.InvariantCulture));
		// The CategoryId element is written only when the id differs from Guid.Empty.
		if (info.CategoryId!=Guid.Empty)
			writer.WriteElementString("CategoryId",info.CategoryId.ToString());

        writer.WriteEndElement();
	}
}
}
