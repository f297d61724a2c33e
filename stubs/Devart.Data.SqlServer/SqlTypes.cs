// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): the provider's own value
// types (namespace Devart.Data.SqlServer.SqlTypes), written from the callers in 004, 007 and 011, with the
// members they use. Each may be null (System.Data.SqlTypes.INullable); SqlTypeConverter makes them from the
// values System.Data.SqlClient reads and turns them back into plain values for it.
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Xml;
using Std = System.Data.SqlTypes;

namespace Devart.Data.SqlServer.SqlTypes
{
  public struct SqlBinary : INullable
  {
    private readonly byte[] value;

    public SqlBinary(byte[] value)
    {
      this.value = value;
    }

    public static readonly SqlBinary Null = new SqlBinary(null);

    public bool IsNull => value == null;
    public byte[] Value => value ?? throw new SqlNullValueException();
    public int Length => Value.Length;
    public override string ToString() => IsNull ? "Null" : BitConverter.ToString(value).Replace("-", "");
  }

  public struct SqlBoolean : INullable
  {
    // 0 null, 1 false, 2 true.
    private readonly byte state;

    public SqlBoolean(bool value)
    {
      state = value ? (byte)2 : (byte)1;
    }

    public static readonly SqlBoolean Null = new SqlBoolean();
    public static readonly SqlBoolean True = new SqlBoolean(true);
    public static readonly SqlBoolean False = new SqlBoolean(false);

    public bool IsNull => state == 0;
    public bool IsTrue => state == 2;
    public bool IsFalse => state == 1;
    public bool Value => IsNull ? throw new SqlNullValueException() : IsTrue;
    public override string ToString() => IsNull ? "Null" : Value.ToString();
  }

  public struct SqlString : INullable
  {
    private readonly string value;

    public SqlString(string value)
      : this(value, System.Globalization.CultureInfo.CurrentCulture.LCID)
    {
    }

    public SqlString(string value, int lcid)
    {
      this.value = value;
      LCID = lcid;
    }

    public bool IsNull => value == null;
    public string Value => value ?? throw new SqlNullValueException();
    /// <summary>The locale of the text's collation.</summary>
    public int LCID { get; }
    public override string ToString() => IsNull ? "Null" : value;
  }

  /// <summary>An XML value; Value parses it, so bad XML fails there with an XmlException.</summary>
  public class SqlXml : INullable
  {
    private readonly string text;

    public SqlXml(Stream stream)
    {
      if (stream != null)
        using (StreamReader reader = new StreamReader(stream, true))
          text = reader.ReadToEnd();
    }

    internal SqlXml(string text)
    {
      this.text = text;
    }

    public bool IsNull => text == null;

    public string Value
    {
      get
      {
        if (IsNull)
          throw new SqlNullValueException();
        using (XmlReader reader = CreateReader())
        {
          StringWriter result = new StringWriter();
          using (XmlWriter writer = XmlWriter.Create(result, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            writer.WriteNode(reader, true);
          return result.ToString();
        }
      }
    }

    public XmlReader CreateReader()
    {
      if (IsNull)
        throw new SqlNullValueException();
      return XmlReader.Create(new StringReader(text), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
    }
  }

  public struct SqlDateTime : INullable
  {
    private readonly DateTime? value;

    /// <summary>Days since 1900-01-01 and three-hundredths of a second since midnight, as the server stores them.</summary>
    public SqlDateTime(int dayTicks, int timeTicks)
    {
      value = new Std.SqlDateTime(dayTicks, timeTicks).Value;
    }

    public SqlDateTime(DateTime value)
    {
      this.value = value;
    }

    public bool IsNull => value == null;
    public DateTime Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlDecimal : INullable
  {
    /// <summary>The most digits a decimal holds.</summary>
    public const byte MaxPrecision = 38;

    private readonly Std.SqlDecimal value;

    internal SqlDecimal(Std.SqlDecimal value)
    {
      this.value = value;
    }

    public bool IsNull => value.IsNull;
    public decimal Value => value.Value;
    public override string ToString() => value.ToString();
  }

  public struct SqlSingle : INullable
  {
    private readonly float? value;
    public SqlSingle(float value) { this.value = value; }
    public bool IsNull => value == null;
    public float Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlDouble : INullable
  {
    private readonly double? value;
    public SqlDouble(double value) { this.value = value; }
    public bool IsNull => value == null;
    public double Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlGuid : INullable
  {
    private readonly Guid? value;
    public SqlGuid(Guid value) { this.value = value; }
    public bool IsNull => value == null;
    public Guid Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlMoney : INullable
  {
    private readonly decimal? value;
    public SqlMoney(decimal value) { this.value = value; }
    public bool IsNull => value == null;
    public decimal Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlByte : INullable
  {
    private readonly byte? value;
    public SqlByte(byte value) { this.value = value; }
    public bool IsNull => value == null;
    public byte Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlInt16 : INullable
  {
    private readonly short? value;
    public SqlInt16(short value) { this.value = value; }
    public bool IsNull => value == null;
    public short Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlInt32 : INullable
  {
    private readonly int? value;
    public SqlInt32(int value) { this.value = value; }
    public bool IsNull => value == null;
    public int Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  public struct SqlInt64 : INullable
  {
    private readonly long? value;
    public SqlInt64(long value) { this.value = value; }
    public bool IsNull => value == null;
    public long Value => value ?? throw new SqlNullValueException();
    public override string ToString() => IsNull ? "Null" : value.ToString();
  }

  /// <summary>A binary value read in pieces; here it holds the whole value.</summary>
  public class SqlBytes : INullable
  {
    public SqlBytes(byte[] value)
    {
      Value = value;
    }

    public bool IsNull => Value == null;
    public byte[] Value { get; }
  }
}
