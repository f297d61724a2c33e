using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.Odbc;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using Devart.SytaTor.DataImport;

namespace Devart.SytaTor.Excel
{
  /// <summary>
  /// Represents the Strings Shared Table of 16-bit Excel format. 
  /// This class is used to read Strings from the existing Sst BIFF record, also it provides Strings for XLS generation.
  /// </summary>
  internal class Sst : BiffRecord, ISharedStringsTable
  {
    /// <summary>
    /// First 32-bit value of the record data; Read fills it and it is only reported, never used to
    /// drive parsing.
    /// </summary>
    private uint workbookStringCount;
    /// <summary>
    /// Second 32-bit value of the record data; ReadStrings reads exactly this many strings.
    /// </summary>
    private uint sstStringCount;
    private Dictionary<int, string> strings;
    /// <summary>
    /// Continue records that follow the SST record. ReadStrings opens them in list order whenever
    /// string data runs past the end of the current buffer.
    /// </summary>
    private List<Continue> continues = new List<Continue>();
    public Sst()
    {
      base.Type = RecordTypes.SST;
      this.strings = new Dictionary<int, string>();
    }
    /// <summary>
    /// Takes the raw SST record and its Continue records, then parses them at once, so a record
    /// built this way has its Strings filled on return.
    /// </summary>
    public Sst(BiffRecord record, List<Continue> continues)
      : base(record)
    {
      this.continues = continues;
      this.Read();
    }
    public uint WorkbookStringCount
    {
      get
      {
        return this.workbookStringCount;
      }
    }
    public uint SstStringCount
    {
      get
      {
        return this.sstStringCount;
      }
    }
    public Dictionary<int, string> Strings
    {
      get
      {
        return this.strings;
      }
    }
    public override void Read()
    {
      MemoryStream memoryStream = new MemoryStream(this.Data);
      BinaryReader binaryReader = new BinaryReader(memoryStream);
      // The data starts with two 32-bit counts, and the string entries begin at byte 8.
      // ReadStrings relies on that offset when it positions its own stream.
      this.workbookStringCount = binaryReader.ReadUInt32();
      this.sstStringCount = binaryReader.ReadUInt32();
      memoryStream.Dispose();
      this.ReadStrings();
    }
    private void ReadStrings()
    {
      // Passed by ref to every ReadString call, so that a string cut off at the end of one buffer
      // can be finished from the next buffer.
      ContinueInfo continueInfo = new ContinueInfo();
      MemoryStream memoryStream = new MemoryStream(this.Data);
      memoryStream.Position = 8L;
      BinaryReader binaryReader = new BinaryReader(memoryStream);
      this.strings = new Dictionary<int, string>();
      // Index into continues. The value -1 means the main record data is still being read, and the
      // first switch raises it to 0.
      int num = -1;
      for (int index = 0; index < sstStringCount; ++index)
      {
        StringBuilder stringBuilder = new StringBuilder(BiffRecord.ReadString(binaryReader, LengthSize.Bit16, ref continueInfo));
        // Moves to the next Continue record when the last string was cut off or the current buffer
        // is used up. If a string's first half ends the SST data, continues[0] is opened and the
        // rest is appended. If a string ends exactly at the buffer end, the next buffer is opened
        // without appending, and the next string starts there. The loop repeats for a string
        // spanning several Continue records. When none remain, it breaks and keeps whatever text
        // was read.
        while (this.continues.Count > 0 && (!continueInfo.IsEmpty || binaryReader.BaseStream.Position >= binaryReader.BaseStream.Length))
        {
          memoryStream.Dispose();
          ++num;
          if (num < this.continues.Count)
          {
            memoryStream = new MemoryStream(this.continues[num].Data);
            binaryReader = new BinaryReader(memoryStream);
            if (!continueInfo.IsEmpty)
              stringBuilder.Append(BiffRecord.ReadString(binaryReader, LengthSize.Bit16, ref continueInfo));
          }
          else
            break;
        }
        // Keys are 0, 1, 2, … in the order the strings appear in the record data.
        this.strings.Add(this.strings.Count, stringBuilder.ToString());
      }
      memoryStream.Dispose();
    }
  }
  /// <summary>
  /// The Formula Result String BIFF record.
  /// </summary>
  internal class FormulaString : BiffRecord
  {
    private string stringValue;
    public FormulaString()
    {
      base.Type = RecordTypes.STRING;
    }
    public FormulaString(BiffRecord record)
      : base(record)
    {
      base.Type = RecordTypes.STRING;
      this.Read();
    }
    public string StringValue
    {
      get
      {
        return this.stringValue;
      }
      set
      {
        this.stringValue = value;
      }
    }
    public override void Read()
    {
      using (MemoryStream input = new MemoryStream(this.Data))
      {
        using (BinaryReader reader = new BinaryReader(input))
          this.stringValue = BiffRecord.ReadString(reader, LengthSize.Bit16);
      }
    }
  }
  /// <summary>
  /// An auxiliary class that represents XF properties  flags. 
  /// </summary>
  internal class XfStruct<T>
  {
    /// <summary>
    /// All flags are packed into one byte. Each T value goes through Convert.ToByte, so a flag
    /// value outside 0..255 makes Convert.ToByte throw OverflowException.
    /// </summary>
    private byte flags;
    public void SetFlag(T flag, bool set)
    {
      if (set)
        this.flags |= Convert.ToByte(flag);
      else
        this.flags &= (byte)~Convert.ToByte(flag);
    }
    public bool GetFlag(T flag)
    {
      byte num = Convert.ToByte(flag);
      // A flag that spans several bits counts as set only when all of its bits are set: flags
      // 0b0100 tested against 0b0110 gives false.
      return (flags & num) == num;
    }
    /// <summary>
    /// Replaces every flag at once with a raw byte; GetData returns that byte unchanged.
    /// </summary>
    public void Fill(byte data)
    {
      this.flags = data;
    }
    public byte GetData()
    {
      return this.flags;
    }
  }
  /// <summary>
  /// Represents a Shared String Table for Excel 2007 format files.
  /// </summary>
  internal class Sst2007 : ISharedStringsTable
  {
    private Dictionary<int, string> strings;
    public Sst2007(OpenXmlReader reader)
    {
      this.strings = new Dictionary<int, string>();
      this.Read(reader);
    }
    /// <summary>
    /// Both counts return the number of strings loaded, so they are always equal.
    /// </summary>
    public uint WorkbookStringCount
    {
      get
      {
        return (uint)this.strings.Count;
      }
    }
    public uint SstStringCount
    {
      get
      {
        return (uint)this.strings.Count;
      }
    }
    public Dictionary<int, string> Strings
    {
      get
      {
        return this.strings;
      }
    }
    public void Read(OpenXmlReader reader)
    {
      // The counter advances only when an item is stored. An item whose Text, InnerText and
      // InnerXml are all null gets no key, and later items take the next free number.
      int num = 0;
      // Consumes the reader to its end and loads every SharedStringItem start element it meets.
      while (reader.Read())
      {
        if (reader.IsStartElement && reader.ElementType == typeof (SharedStringItem))
        {
          SharedStringItem sharedStringItem = (SharedStringItem) reader.LoadCurrentElement();
          // Prefers the item's Text element. When that is null it falls back to InnerText and then
          // to InnerXml, and each choice is passed through XmlConverter.FromXml.
          if (sharedStringItem.Text != null)
            this.strings.Add(num++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(sharedStringItem.Text.Text));
          else if (sharedStringItem.InnerText != null)
            this.strings.Add(num++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(sharedStringItem.InnerText));
          else if (sharedStringItem.InnerXml != null)
            this.strings.Add(num++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(sharedStringItem.InnerXml));
        }
      }
    }
  }
  /// <summary>
  /// Represents the XF structure for Excel 2007.
  /// </summary>
  internal class Xf2007 : IXf
  {
    private uint formatIndex;
    public Xf2007(uint formatIndex)
    {
      this.formatIndex = formatIndex;
    }
    public uint FormatIndex
    {
      get
      {
        return this.formatIndex;
      }
    }
 }
  /// <summary>
  /// A class containing all configuration constants.
  /// </summary>
  internal class ExcelConfigRes
  {
    public static string WorkbookStream = "Workbook";
    /// <summary>
    /// A string.Format pattern whose {0} placeholder takes a single argument; ColXfFormat and
    /// ColAltXfFormat below follow the same form.
    /// </summary>
    public static string SheetNameFormat = "Part {0}";
    public static string XfHeader = "XfHeader";
    public static string XfFooter = "XfFooter";
    public static string TableFont = "Table";
    public static string TableAltFont = "TableAlt";
    public static string HeaderFont = "Header";
    public static string TableCaptionFont = "TableCaption";
    public static string XfCaption = "Caption";
    public static string ColXfFormat = "Column{0}";
    public static string ColAltXfFormat = "ColumnAlt{0}";
    public static int BiffMaxSize = 8192;
  }
}
namespace Devart.SytaTor.ExportImport.Odbc
{
  internal static class OdbcUtils
  {
    /// <summary>
    /// Reads DataSourceProductName from the first row of the DataSourceInformation schema and
    /// upper-cases it, so the connection must already be open for GetSchema. Exact names are tested
    /// first: "Microsoft SQL Server" becomes "MICROSOFT SQL SERVER", which returns MsSql.
    /// </summary>
    public static OdbcProviderType GetOdbcProvider(this OdbcConnection odbcConnection)
    {
      string upper = odbcConnection.GetSchema("DataSourceInformation").Rows[0]["DataSourceProductName"].ToString().ToUpper();
      if (upper == "EXCEL")
        return OdbcProviderType.Excel;
      if (upper == "TEXT")
        return OdbcProviderType.TextCsv;
      if (upper == "PARADOX")
        return OdbcProviderType.Paradox;
      if (upper == "DBASE")
        return OdbcProviderType.Dbase;
      if (upper == "ACCESS")
        return OdbcProviderType.Access;
      if (upper == "MYSQL")
        return OdbcProviderType.MySql;
      if (upper == "MICROSOFT SQL SERVER")
        return OdbcProviderType.MsSql;
      if (upper == "ORACLE")
        return OdbcProviderType.Oracle;
      if (upper == "POSTGRESQL")
        return OdbcProviderType.PostgreSQL;
      // Substring tests, so any product name containing FIREBIRD or INTERBASE maps to Interbase.
      // These run before the DB2 test, and a name matching none of the tests returns Unknown.
      if (upper.IndexOf("FIREBIRD", StringComparison.OrdinalIgnoreCase) > -1 || upper.IndexOf("INTERBASE", StringComparison.OrdinalIgnoreCase) > -1)
        return OdbcProviderType.Interbase;
      if (upper.IndexOf("DB2", StringComparison.OrdinalIgnoreCase) > -1)
        return OdbcProviderType.Db2;
      else
        return OdbcProviderType.Unknown;
    }

    public static char[] GetQuotes(OdbcProviderType type)
    {
      // Returns the opening and closing identifier quote as a pair of equal characters: backticks
      // for MySQL, double quotes for every other provider type.
      return new char[2]
      {
        type == OdbcProviderType.MySql ? '`' : '"',
        type == OdbcProviderType.MySql ? '`' : '"'
      };
    }

  }
}
