/*
 * Builds, serializes and parses an OLE property set stream: a 28-byte header, a table of section
 * entries (FMTID plus offset), then each section's size, property count, id/offset table and typed
 * values. Callers fill it through AddProperty, which groups properties into PropertySection
 * objects keyed by section GUID, and then call Write. Read replaces the class ID, version and all
 * sections from a stream, and ToString dumps the result. Section and property bodies are first
 * written to MemoryStream buffers, so their offsets and sizes are known before the tables that
 * point to them are emitted.
 */
namespace Devart.SytaTor.DataExport.Excel
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  internal class OlePropertySet
  {
    /// <summary>
    /// Byte-order marker that opens every set; Write emits it as a ushort, and Read rejects a
    /// stream whose first ushort differs.
    /// </summary>
    private static readonly int sOlePropertySetHeader = 0xFFFE;
    /// <summary>
    /// Defaults to the running OS's major and minor version; Write stores each as one byte, so the
    /// cast truncates a component above 255.
    /// </summary>
    private Version fVersion = new Version(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
    /// <summary>
    /// Stays empty unless Read loads one; it is written as 16 bytes after the version fields.
    /// </summary>
    private Guid fClassId = Guid.Empty;
    /// <summary>
    /// Holds one section per GUID; a repeated GUID in AddProperty or Read reuses or replaces the
    /// entry rather than adding a second one.
    /// </summary>
    private Dictionary<Guid, PropertySection> fSections = new Dictionary<Guid, PropertySection>();
        
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public OlePropertySet()
    {
    }

    /// <summary>
    /// Creates the section on first use of its GUID, then adds the property to it; a property id
    /// already in that section is replaced by a new Property with the new type and value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddProperty(Guid sectionGuid, uint propertyId, PropertyType type, object value)
    {
      PropertySection section;
      if (!fSections.TryGetValue(sectionGuid, out section))
      {
        section = new PropertySection(sectionGuid);
        fSections[sectionGuid] = section;
      }
      section.AddProperty(propertyId, type).SetValue(value);
    }

    /// <summary>
    /// Only ToString uses this to label properties; the default prints the id in decimal, and
    /// subclasses can override it to show names.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual string GetPropertyName(uint id)
    {
      return id.ToString();
    }

    /// <summary>
    /// Header layout is a 2-byte marker, 2 zero bytes, version major and minor bytes, a 2-byte
    /// system kind, a 16-byte class ID and a 4-byte section count, 28 bytes in all.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Write(Stream stream)
    {
      BinaryWriter writer = new BinaryWriter(stream);
      writer.Write((ushort)sOlePropertySetHeader);
      writer.Write((ushort)0x0000);
      writer.Write((byte)fVersion.Major);
      writer.Write((byte)fVersion.Minor);
      writer.Write((ushort)2); //SYSKIND_WIN32
      writer.Write(fClassId.ToByteArray());
      writer.Write((uint)fSections.Count); // cSections

      // Buffering lets the section table, which must come before the section bodies, carry offsets
      // that are computed before the bodies are copied out.
      MemoryStream propertiesStream = new MemoryStream();
      BinaryWriter propertiesWriter = new BinaryWriter(propertiesStream);
      List<KeyValuePair<Guid, uint>> offsets = new List<KeyValuePair<Guid, uint>>(fSections.Count);
      foreach (PropertySection section in fSections.Values)
      {
        // stream.Position already counts the header, so the stored offset is an absolute position
        // in the target stream, which is also how ReadSection seeks to it.
        offsets.Add(new KeyValuePair<Guid, uint>(section.SectionId, (uint)(stream.Position + propertiesStream.Position)));
        PropertySection.WriteSection(propertiesWriter, section);
      }
      // Entries are written in the same order the bodies were buffered, so each FMTID is paired
      // with its own offset.
      foreach (KeyValuePair<Guid, uint> p in offsets)
      {
        writer.Write(p.Key.ToByteArray()); //FMTID
        // 20 bytes are added per section entry, covering its FMTID (16) and offset (4). With a
        // single section starting 28 bytes in, the section is written at 28 + 20 = 48.
        writer.Write(p.Value + 20 * (uint)offsets.Count);      //Offset + Header Size
      }
      // Bodies follow the table directly, so they land at the offsets just written.
      writer.Write(propertiesStream.ToArray());
      propertiesWriter.Close();
      propertiesStream.Dispose();
    }

    /// <summary>
    /// Expects the layout that Write produces: the second and fifth header fields are skipped, and
    /// existing sections are discarded before the table is read. A stream that ends early makes
    /// BinaryReader throw EndOfStreamException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Read(Stream stream)
    {
      BinaryReader reader = new BinaryReader(stream);
      if (reader.ReadUInt16() != sOlePropertySetHeader)
      {
        throw new ArgumentException("Stream is not contains HorriblePropertySet");
      }
      reader.ReadUInt16();
      byte major = reader.ReadByte();
      byte minor = reader.ReadByte();
      reader.ReadUInt16();
      fVersion = new Version(major, minor);
      fClassId = new Guid(reader.ReadBytes(16));
      //Reading sections
      fSections.Clear();
      uint numSections = reader.ReadUInt32();
      // Each ReadSection call consumes one 20-byte table entry and restores the position
      // afterwards, so the loop walks the table in sequence; a duplicated FMTID keeps only the
      // last section read.
      for (int i = 0; i < numSections; ++i)
      {
        PropertySection section = PropertySection.ReadSection(reader);
        fSections[section.SectionId] = section;
      }
    }

    /// <summary>
    /// Prints the class ID and version, then each section and its properties as "Property: name
    /// (type) = value"; a null value formats as empty text.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();

      builder.AppendFormat("Class ID: {0}", fClassId).AppendLine();
      builder.AppendFormat("OS Id: {0}", fVersion).AppendLine();
      foreach (PropertySection section in fSections.Values)
      {
        builder.AppendFormat("Section {0}", section.SectionId).AppendLine();
        foreach (Property p in section)
        {
          builder.AppendFormat("Property: {0} ({1}) = {2}\r\n", GetPropertyName(p.Id), p.Type, p.Value);
        }
      }

      return builder.ToString();
    }
    
    /// <summary>
    /// Stores the properties of one section keyed by id; enumeration yields the stored Property
    /// objects, and both WriteSection and ToString rely on that.
    /// </summary>
    private class PropertySection : IEnumerable<Property>
    {
      private Guid fSectionId;
      private Dictionary<uint, Property> fProperties = new Dictionary<uint, Property>();

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public PropertySection(Guid id)
      {
        fSectionId = id;
      }

      /// <summary>
      /// Replaces any property already stored under the id and returns the new one, so the caller
      /// can set its value.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public Property AddProperty(uint id, PropertyType type)
      {
        Property result = new Property(id, type);
        fProperties[id] = result;
        return result;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void AddProperty(Property property)
      {
        fProperties[property.Id] = property;
      }

      /// <summary>
      /// Returns null when the id is absent, because TryGetValue leaves the out value at its
      /// default.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public Property GetProperty(UInt32 id)
      {
        Property result;
        fProperties.TryGetValue(id, out result);
        return result;
      }

      /// <summary>
      /// Reads one 20-byte table entry (FMTID and absolute offset), jumps to the section body, and
      /// reads its size and count. The size excludes those two 4-byte fields, so the bytes loaded
      /// into the local buffer begin at the id/offset table, 8 bytes into the section; ReadProperty
      /// compensates by subtracting 8 from each stored offset.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static PropertySection ReadSection(BinaryReader reader)
      {
        PropertySection result = new PropertySection(new Guid(reader.ReadBytes(16)));
        long offset = reader.ReadUInt32();
        long currPos = reader.BaseStream.Position;
        reader.BaseStream.Position = offset;
        try
        {
          uint size = reader.ReadUInt32();
          uint numProperties = reader.ReadUInt32();
          MemoryStream propertiesStream = new MemoryStream(reader.ReadBytes((int)size));
          BinaryReader propertyReader = new BinaryReader(propertiesStream);
          for (int i = 0; i<numProperties; ++i)
          {
            result.AddProperty(Property.ReadProperty(propertyReader));
          }
          propertyReader.Close();
          propertiesStream.Dispose();
          return result;
        }
        finally
        {
          // Restoring the position in finally leaves the reader on the next table entry, even if a
          // property read throws.
          reader.BaseStream.Position = currPos;
        }
      }

      /// <summary>
      /// Property offsets are relative to the section start: 8 bytes for size and count, 8 per
      /// id/offset pair, then the position inside the value buffer. With two properties, the first
      /// value sits at 8 + 16 + 0 = 24, and if its value record takes 8 bytes, the second sits at
      /// 32.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static void WriteSection(BinaryWriter writer, PropertySection section)
      {
        MemoryStream propertiesStream = new MemoryStream();
        BinaryWriter propertyWriter = new BinaryWriter(propertiesStream);
        List<KeyValuePair<uint, uint>> offsets = new List<KeyValuePair<uint, uint>>(section.fProperties.Count);
        foreach (Property p in section)
        {
          offsets.Add(new KeyValuePair<uint, uint>(p.Id, (uint)propertiesStream.Position + (uint)(section.fProperties.Count*8) + 8));
          OlePropertySet.Property.WriteProperty(propertyWriter, p);
        }
        // The size written covers the id/offset pairs plus the values but not these size and count
        // fields, which is exactly the byte count ReadSection loads after reading them.
        writer.Write((uint)(propertiesStream.Length + section.fProperties.Count*8));
        writer.Write((uint)section.fProperties.Count);
        foreach (KeyValuePair<uint, uint> p in offsets)
        {
          writer.Write(p.Key);
          writer.Write(p.Value);
        }
        writer.Write(propertiesStream.ToArray());
      }

      // Interface Implementation
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public IEnumerator<Property> GetEnumerator()
      {
        return fProperties.Values.GetEnumerator();
      }

      // Interface Implementation
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return fProperties.Values.GetEnumerator();
      }
      // property SectionID getter
      public Guid SectionId
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return fSectionId;
        }
      }
    }

    /// <summary>
    /// Holds one typed value and its id; the type is written as a 2-byte code followed by 2 zero
    /// bytes ahead of the value.
    /// </summary>
    private class Property
    {
      private PropertyType fType;
      private uint fId;
      private object fValue;


      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public Property()
      {
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public Property(uint id, PropertyType type)
      {
        fId = id;
        fType = type;
      }

      // property Type getter
      public PropertyType Type
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return fType;
        }
      }

      // property Id getter
      public uint Id
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return fId;
        }
      }

      // property Value getter
      public object Value
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return fValue;
        }
      }
      
      // property Value setter
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void SetValue(object value)
      {
        fValue = value;
      }
      
      /// <summary>
      /// Reads one id/offset pair, then seeks within the section buffer to the value. The buffer
      /// starts 8 bytes into the section, so a stored offset of 24 becomes position 16; the finally
      /// block then returns to the next id/offset pair.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static Property ReadProperty(BinaryReader reader)
      {
        uint id = reader.ReadUInt32();
        long offset = reader.ReadUInt32() - 8;
        long currPos = reader.BaseStream.Position;
        try
        {
          reader.BaseStream.Position = offset;
          ushort typeValue = reader.ReadUInt16();
          reader.ReadUInt16();
          PropertyType type = (PropertyType)typeValue;
          Property result = new Property(id, type);
          result.SetValue(ReadValue(reader, type));
          return result;
        }
        finally
        {
          reader.BaseStream.Position = currPos;
        }
      }
      
      /// <summary>
      /// After the type header and value, Math.DivRem gives the remainder of the bytes written
      /// divided by 4, and a nonzero remainder moves the stream that many bytes forward. A VT_I2
      /// value gives 4 + 2 = 6 bytes, a remainder of 2, so the next property starts 2 bytes later.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static void WriteProperty(BinaryWriter writer, Property p)
      {
        long currPos = writer.BaseStream.Position;
        writer.Write((ushort)p.Type);
        writer.Write((ushort)0);
        WriteValue(writer, p.Type, p.Value);
        long offset;
        Math.DivRem(writer.BaseStream.Position - currPos, 4, out offset);
        if (offset > 0)
        {
          writer.Seek((int)offset, SeekOrigin.Current);
        }
      }
      
      /// <summary>
      /// Handles only VT_LPSTR, VT_I2, VT_I4, VT_BOOL and VT_FILETIME; any other type yields null
      /// without consuming value bytes. Strings come back with '\0' characters trimmed from both
      /// ends, and file times are converted to local DateTime values.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static object ReadValue(BinaryReader reader, PropertyType vt_codepage)
      {
        if (vt_codepage == PropertyType.VT_LPSTR)
        {
          return ExcelUtils.ReadString(reader, LengthSize.Bit16).Trim('\0');
        }
        else if (vt_codepage == PropertyType.VT_I2)
        {
          return reader.ReadInt16();
        }
        else if (vt_codepage == PropertyType.VT_I4)
        {
          return reader.ReadInt32();
        }
        else if (vt_codepage == PropertyType.VT_BOOL)
        {
          return reader.ReadBoolean();
        }
        else if (vt_codepage == PropertyType.VT_FILETIME)
        {
          long val = reader.ReadInt64();
          return DateTime.FromFileTime(val);
        }
        return null;
      }
      
      /// <summary>
      /// Unboxing casts need the exact boxed type, so an int stored for VT_I2 throws
      /// InvalidCastException, and a null value throws for every listed type; an unlisted type
      /// writes nothing. Strings get one leading '\0' before ExcelUtils.WriteString is given the
      /// full length, and DateTime goes through ToFileTime, the counterpart of FromFileTime in
      /// ReadValue.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static object WriteValue(BinaryWriter writer, PropertyType vt_codepage, object v)
      {
        if (vt_codepage == PropertyType.VT_LPSTR)
        {
          string val = "\x0" + v.ToString();
          ExcelUtils.WriteString(val, val.Length, writer, LengthSize.Bit16, false);
        }
        else if (vt_codepage == PropertyType.VT_I2)
        {
          writer.Write((Int16)v);
        }
        else if (vt_codepage == PropertyType.VT_I4)
        {
          writer.Write((Int32)v);
        }
        else if (vt_codepage == PropertyType.VT_BOOL)
        {
          writer.Write((Boolean)v);
        }
        else if (vt_codepage == PropertyType.VT_FILETIME)
        {
          writer.Write(((DateTime)v).ToFileTime());            
        }
        return null;
      }
    }
  }
}
