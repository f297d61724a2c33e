/*
 * Column type codes, each a one-byte value paired with a lowercase type name in a
 * DescriptionAttribute. Unknown is zero, so a default value still has a name.
 */
using System;
using System.ComponentModel;

namespace Devart.SqlBackupReader
{
  /// <summary>
  /// Enum.ToString returns the member name, whose casing differs from the description (Datetime2
  /// versus datetime2), so text output needs the attribute read by reflection. Every value fits in
  /// a byte; the largest is 0xF1.
  /// </summary>
  public enum SqlType
  {
    [Description("unknown")]
    Unknown = 0x00,
    [Description("image")]
    Image = 0x22,
    [Description("text")]
    Text = 0x23,
    [Description("uniqueidentifier")]
    Uniqueidentifier = 0x24,
    [Description("date")]
    Date = 0x28,
    [Description("time")]
    Time = 0x29,
    [Description("datetime2")]
    Datetime2 = 0x2A,
    [Description("datetimeoffset")]
    Datetimeoffset = 0x2B,
    [Description("tinyint")]
    Tinyint = 0x30,
    [Description("smallint")]
    Smallint = 0x34,
    [Description("int")]
    Int = 0x38,
    [Description("smalldatetime")]
    Smalldatetime = 0x3A,
    [Description("real")]
    Real = 0x3B,
    [Description("money")]
    Money = 0x3C,
    [Description("datetime")]
    Datetime = 0x3D,
    [Description("float")]
    Float = 0x3E,
    [Description("sql_variant")]
    Sql_variant = 0x62,
    [Description("ntext")]
    Ntext = 0x63,
    [Description("bit")]
    Bit = 0x68,
    [Description("decimal")]
    Decimal = 0x6A,
    [Description("numeric")]
    Numeric = 0x6C,
    [Description("smallmoney")]
    Smallmoney = 0x7A,
    [Description("bigint")]
    Bigint = 0x7F,
    [Description("varbinary")]
    Varbinary = 0xA5,
    [Description("varchar")]
    Varchar = 0xA7,
    [Description("binary")]
    Binary = 0xAD,
    [Description("char")]
    Char = 0xAF,
    [Description("timestamp")]
    Timestamp = 0xBD,
    [Description("nvarchar")]
    Nvarchar = 0xE7,
    [Description("nchar")]
    Nchar = 0xEF,
    [Description("innervarbinary")]
    InnerVarbinary = 0xF0,
    [Description("xml")]
    Xml = 0xF1
  }
}
