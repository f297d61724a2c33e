/*
 * Writes and parses a binary property set laid out in three parts: a 28-byte header, a table of
 * format-id and offset pairs, and one block per section. Each section block holds a size, a count,
 * an id and offset table, and values aligned to 4 bytes. Callers fill sections through SetProperty
 * and then call Save, which lays each section out in a memory buffer first because the table in
 * front of the sections needs their offsets. Read replaces the class id, the OS version and all
 * sections from a stream, and ToString lists them. Only five value types carry data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    internal class PropertySetStream
    {
        private static readonly int PropertySetHeader = 0xFFFE;

        /// <summary>
        /// Written as two single bytes, so a version part above 255 keeps only its low byte.
        /// </summary>
        private Version osVersion = new Version(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
        private Guid classID = Guid.Empty;
        Dictionary<Guid, PropertySection> sections = new Dictionary<Guid, PropertySection>();

        public void SetProperty(Guid sectionId, uint propId, PropertyType propType, object value)
        {
            PropertySection section;

            // A section is created the first time its format id is used, and later calls with that
            // id reuse it.
            if (!sections.TryGetValue(sectionId, out section))
            {
                section = new PropertySection(sectionId);
                sections[sectionId] = section;
            }

            // AddProperty assigns by key, so a second call with the same propId replaces the
            // earlier value.
            PropertyValue property = section.AddProperty(propId, propType);

            // The value is stored boxed as given. WriteData later unboxes it by the declared type,
            // so a VT_I2 value must be a short and a VT_I4 value an int, or Save throws
            // InvalidCastException.
            property.SetValue(value);
        }

        /// <summary>
        /// Gets the display name of a property identifier.
        /// </summary>
        /// <param name="id">property identifier.</param>
        /// <returns>property name.</returns>
        protected virtual string GetPropertyName(uint id)
        {
            return id.ToString();
        }

        public void Save(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);

            // Header: the 2-byte marker, a zero ushort, OS major and minor bytes, the ushort 2, a
            // 16-byte class id and a 4-byte section count, 28 bytes in all.
            bw.Write((ushort)PropertySetHeader);
            bw.Write((ushort)0);

            bw.Write((byte)osVersion.Major);
            bw.Write((byte)osVersion.Minor);
            bw.Write((ushort)2);

            bw.Write(classID.ToByteArray());
            bw.Write((uint)sections.Count);

            // Sections go to a separate buffer so their sizes are known before the offset table,
            // which comes first in the output, is written.
            MemoryStream sectionStream = new MemoryStream();
            BinaryWriter sectionWriter = new BinaryWriter(sectionStream);

            List<KeyValuePair<Guid, uint>> sectionOffsets = new List<KeyValuePair<Guid, uint>>(sections.Count);

            foreach (PropertySection section in sections.Values)
            {
                // The stream's absolute position plus the bytes already buffered, so the offset
                // counts from the start of the stream, not from where Save began; the table size
                // is added below.
                sectionOffsets.Add(new KeyValuePair<Guid, uint>(section.FormatId, (uint)(stream.Position + sectionStream.Position)));

                PropertySection.WriteSection(sectionWriter, section);
            }

            foreach (KeyValuePair<Guid, uint> offset in sectionOffsets)
            {
                bw.Write(offset.Key.ToByteArray());
                // Each FMTID/offset entry takes 20 bytes (16 + 4), and the whole table is skipped.
                // With a single section, the section therefore starts at 28 + 20 = 48.
                bw.Write((uint)(offset.Value + 20 * sectionOffsets.Count));
            }

            // The buffered sections follow the table, at the offsets it gives.
            bw.Write(sectionStream.ToArray());
            sectionWriter.Close();
            sectionStream.Dispose();
        }

        /// <summary>
        /// Reads a property set from the stream.
        /// </summary>
        /// <param name="stream">Source stream.</param>
        public void Read(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            // Any stream not starting with the marker is rejected before anything is changed.
            if (br.ReadUInt16() != PropertySetHeader)
            {
                throw new ArgumentException("Stream is not contains HorriblePropertySet");
            }

            // Skips the ushort that Save writes as zero.
            br.ReadUInt16();

            byte major, minor;

            major = br.ReadByte();
            minor = br.ReadByte();

            // Skips the ushort that Save writes as 2.
            br.ReadUInt16();

            osVersion = new Version(major, minor);

            classID = new Guid(br.ReadBytes(16));
            // Clearing first makes Read replace the sections, not merge them; a format id that
            // repeats in the table keeps its last section.
            this.sections.Clear();

            uint countOfSection = br.ReadUInt32();

            for (int i = 0; i < countOfSection; i++)
            {
                // Each call consumes one 20-byte id and offset entry and leaves the reader just
                // after it, so the loop walks the table in order.
                PropertySection section = PropertySection.Read(br);
                sections[section.FormatId] = section;
            }
        }

        /// <summary>
        /// Returns a text description of the property set.
        /// </summary>
        /// <returns>description.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Class ID: {0}", classID).AppendLine();
            sb.AppendFormat("OS Id: {0}", osVersion).AppendLine();

            foreach (PropertySection section in sections.Values)
            {
                sb.AppendFormat("Section {0}", section.FormatId).AppendLine();

                foreach (PropertyValue node in section)
                {
                    // Unknown value types appear with an empty value, since ReadValue returns null
                    // for them.
                    sb.AppendFormat("Property: {0} ({1}) = {2}\r\n", GetPropertyName(node.Id), node.ValueType, node.Value);
                }
            }

            return sb.ToString();
        }

        private class PropertySection : IEnumerable<PropertyValue>
        {
            private Guid formatId;
            /// <summary>
            /// Keyed by id, so an id occurs once per section; the enumeration order of Values sets
            /// both the table order and the data order in WriteSection.
            /// </summary>
            private Dictionary<uint, PropertyValue> properties = new Dictionary<uint, PropertyValue>();

            public PropertySection(Guid formatId)
            {
                this.formatId = formatId;
            }

            public Guid FormatId
            {
                get { return formatId; }
            }

            public PropertyValue AddProperty(uint id, PropertyType type)
            {
                PropertyValue property = new PropertyValue(id, type);
                properties[id] = property;
                return property;
            }

            /// <summary>
            /// Used when reading; like AddProperty, it overwrites any value already held under that
            /// id.
            /// </summary>
            public void StoreProperty(PropertyValue property)
            {
                properties[property.Id] = property;
            }

            public PropertyValue GetProperty(uint id)
            {
                PropertyValue property;
                // Returns null when the id is absent.
                properties.TryGetValue(id, out property);
                return property;
            }

            public static PropertySection Read(BinaryReader reader)
            {
                PropertySection section = new PropertySection(new Guid(reader.ReadBytes(16)));
                // Taken as an absolute position in the reader's stream, as Save writes it.
                long offset = reader.ReadUInt32();
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = offset;

                try
                {
                    // The size covers the id and offset table plus the values, but not these two
                    // uint fields, which matches what WriteSection writes.
                    uint size = reader.ReadUInt32();
                    uint count = reader.ReadUInt32();

                    // Copying the block into its own stream makes position 0 fall just after the
                    // size and count fields; PropertyValue.Read subtracts 8 for that reason.
                    MemoryStream dataStream = new MemoryStream(reader.ReadBytes((int)size));
                    BinaryReader dataReader = new BinaryReader(dataStream);

                    for (int i = 0; i < count; i++)
                    {
                        section.StoreProperty(PropertyValue.Read(dataReader));
                    }

                    dataReader.Close();
                    dataStream.Dispose();
                    return section;
                }
                finally
                {
                    // Restored even when reading fails, so the caller is back after the table
                    // entry.
                    reader.BaseStream.Position = position;
                }
            }

            public static void WriteSection(BinaryWriter writer, PropertySection section)
            {
                MemoryStream dataStream = new MemoryStream();
                BinaryWriter dataWriter = new BinaryWriter(dataStream);

                List<KeyValuePair<uint, uint>> offsets = new List<KeyValuePair<uint, uint>>(section.properties.Count);

                foreach (PropertyValue property in section)
                {
                    // Offsets count from the section start: 8 bytes for size and count, 8 per
                    // table entry, then the value's place in the data. With two properties whose
                    // first value takes 8 bytes, they are 0 + 16 + 8 = 24 and 8 + 16 + 8 = 32.
                    offsets.Add(new KeyValuePair<uint, uint>(property.Id, (uint)dataStream.Position + (uint)(section.properties.Count * 8) + 8u));
                    PropertyValue.WriteValue(dataWriter, property);
                }

                // Excludes the 8 bytes of this field and the count, which is what Read expects.
                writer.Write((uint)(dataStream.Length + section.properties.Count * 8));
                writer.Write((uint)section.properties.Count);

                foreach (KeyValuePair<uint, uint> offset in offsets)
                {
                    writer.Write(offset.Key);
                    writer.Write(offset.Value);
                }

                writer.Write(dataStream.ToArray());
            }

            public IEnumerator<PropertyValue> GetEnumerator()
            {
                return properties.Values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return properties.Values.GetEnumerator();
            }
        }

        private class PropertyValue
        {
            private PropertyType valueType;
            private uint id;
            private object value;

            public PropertyValue()
            {
            }

            public PropertyValue(uint id, PropertyType valueType)
            {
                this.id = id;
                this.valueType = valueType;
            }

            public PropertyType ValueType
            {
                get { return valueType; }
            }

            public uint Id
            {
                get { return id; }
            }

            public object Value
            {
                get { return value; }
            }

            public void SetValue(object value)
            {
                this.value = value;
            }

            public static PropertyValue Read(BinaryReader reader)
            {
                uint id = reader.ReadUInt32();
                // Stored offsets count from the section start, but this reader's stream starts
                // after size and count, hence the 8: offset 24 becomes position 16.
                long offset = reader.ReadUInt32() - 8u;
                long position = reader.BaseStream.Position;

                try
                {
                    reader.BaseStream.Position = offset;
                    ushort type = reader.ReadUInt16();
                    // Skips the zero ushort that WriteValue writes after the type.
                    reader.ReadUInt16();

                    PropertyType valueType = (PropertyType)type;
                    PropertyValue property = new PropertyValue(id, valueType);
                    property.SetValue(ReadValue(reader, valueType));
                    return property;
                }
                finally
                {
                    // Restoring the position lets the caller read the next id and offset pair.
                    reader.BaseStream.Position = position;
                }
            }

            public static void WriteValue(BinaryWriter writer, PropertyValue property)
            {
                long start = writer.BaseStream.Position;

                writer.Write((ushort)property.ValueType);
                writer.Write((ushort)0);
                WriteData(writer, property.ValueType, property.Value);

                long remainder;
                // Pads each value to a 4-byte boundary by seeking ahead without writing. A VT_I2
                // takes 2 + 2 + 2 = 6 bytes, leaves remainder 2 and seeks 2; a VT_BOOL takes 5 and
                // seeks 3.
                Math.DivRem(writer.BaseStream.Position - start, 4L, out remainder);

                if (remainder > 0)
                {
                    writer.Seek((int)(4 - remainder), SeekOrigin.Current);
                }
            }

            private static object ReadValue(BinaryReader reader, PropertyType type)
            {
                if (type == PropertyType.VT_LPWSTR)
                {
                    // Trim removes the leading "\0" that WriteData adds, and any trailing ones.
                    return ExcelBinaryHelpers.ReadString(reader, LengthSize.Bit16).Trim('\0');
                }

                if (type == PropertyType.VT_I2)
                {
                    return reader.ReadInt16();
                }

                if (type == PropertyType.VT_I4)
                {
                    return reader.ReadInt32();
                }

                if (type == PropertyType.VT_BOOL)
                {
                    return reader.ReadBoolean();
                }

                if (type == PropertyType.VT_FILETIME)
                {
                    return DateTime.FromFileTime(reader.ReadInt64());
                }

                // Any other type yields null and reads no bytes.
                return null;
            }

            private static void WriteData(BinaryWriter writer, PropertyType type, object value)
            {
                if (type == PropertyType.VT_LPWSTR)
                {
                    // For "Bob" the text is "\0Bob": 2 length bytes holding 4, a zero flag byte
                    // and 4 single-byte characters, 7 bytes. With the 4-byte type header that
                    // makes 11, which padding rounds to 12.
                    string text = "\0" + value.ToString();
                    ExcelBinaryHelpers.WriteString(text, text.Length, writer, LengthSize.Bit16, false);
                }
                else if (type == PropertyType.VT_I2)
                {
                    writer.Write((short)value);
                }
                else if (type == PropertyType.VT_I4)
                {
                    writer.Write((int)value);
                }
                else if (type == PropertyType.VT_BOOL)
                {
                    writer.Write((bool)value);
                }
                else if (type == PropertyType.VT_FILETIME)
                {
                    // ToFileTime converts local time to a UTC file time; ReadValue's FromFileTime
                    // converts it back to local time.
                    writer.Write(((DateTime)value).ToFileTime());
                }
            }
        }
    }
}
