/*
 * Holds export settings for columns. DataColumnMapping maps one source column to an export name,
 * key flag and format, and XmlDataColumnMapping adds the MappingType used for XML.
 * DataColumnMappingOptions holds caption, null text, boolean texts and binary encoding. Properties
 * marked Persistent are the saved settings, and LoadFromXml reads them back from an XmlReader one
 * element at a time.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Devart.Shell.Common.OptionGroup;
using Devart.Shell;

namespace Devart.SytaTor.DataExport
{
	public class DataColumnMapping : OptionGroup
	{
		public DataColumnMapping()
			: base()
		{
		}

		private bool isKey;

		[Persistent]
		[System.ComponentModel.DefaultValue(false)]
		public bool IsKey
		{
			get { return this.isKey; }
			set { this.isKey = value; }
		}

		private bool exportColumn = true;

		[Persistent]
		[System.ComponentModel.DefaultValue(false)]
		public bool ExportColumn
		{
			get { return this.exportColumn; }
			set { this.exportColumn = value; }
		}

		private string sourceColumnName = String.Empty;

		[Persistent]
		[System.ComponentModel.DefaultValue("")]
		public string SourceColumnName
		{
			get { return this.sourceColumnName; }
			set { this.sourceColumnName = value; }
		}

		private string exportColumnName = String.Empty;

		[Persistent]
		[System.ComponentModel.DefaultValue("")]
		public string ExportColumnName
		{
			get { return this.exportColumnName; }
			set { this.exportColumnName = value; }
		}

		private string formatString;

		[Persistent]
		public string FormatString
		{
			get { return this.formatString; }
			set { this.formatString = value; }
		}

		private string formatStringAlias;

		[Persistent]
		public string FormatStringAlias
		{
			get { return this.formatStringAlias; }
			set { this.formatStringAlias = value; }
		}

		#region Misc

		/// <summary>
		/// Receives the reader on an element start, steps to its content and stores that text in
		/// the matching field; unknown element names are ignored.
		/// </summary>
		protected virtual void LoadPartFromXml(System.Xml.XmlReader reader)
		{
			string readingElement = reader.Name;
			switch (readingElement)
			{
				case "IsKey":
					reader.Read();
					// TryParse leaves isKey false when the text is not a boolean.
					bool.TryParse(reader.Value, out this.isKey);
					break;
				case "ExportColumn":
					reader.Read();
					// Unparsable text falls back to true, the same as the field's initial value.
					if (!bool.TryParse(reader.Value, out this.exportColumn))
						this.exportColumn = true;
					break;
				case "SourceColumnName":
					reader.Read();
					this.SourceColumnName = reader.Value;
					break;
				case "ExportColumnName":
					reader.Read();
					this.ExportColumnName = reader.Value;
					break;
				case "FormatString":
					reader.Read();
					this.FormatString = reader.Value;
					break;
				case "FormatStringAlias":
					reader.Read();
					this.FormatStringAlias = reader.Value;
					break;
			}

		}

		public void LoadFromXml(System.Xml.XmlReader reader)
		{
			// Reads to the end of the reader; empty elements are skipped, so their properties keep
			// their current values.
			while (reader.Read())
			{
				if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (!reader.IsEmptyElement))
					this.LoadPartFromXml(reader);
			}
		}
		#endregion Misc
	}

	public class XmlDataColumnMapping : DataColumnMapping
	{
		private MappingType columnMapping = MappingType.Attribute;

		[System.ComponentModel.DefaultValue(MappingType.Attribute)]
		[Persistent]
		public MappingType ColumnMapping
		{
			get { return this.columnMapping; }
			set { this.columnMapping = value; }
		}

		protected override void LoadPartFromXml(System.Xml.XmlReader reader)
		{
			base.LoadPartFromXml(reader);
			if (reader.Name == "ColumnMappingType")
			{
				reader.Read();
				// Enum.Parse ignores case here but throws on a name that is not a MappingType
				// member.
				this.ColumnMapping = (MappingType)Enum.Parse(typeof(MappingType), reader.Value, true);
			}
		}
	}

	public class DataColumnMappingOptions : OptionGroup
	{
		public DataColumnMappingOptions()
			: base()
		{
		}

		internal static string EmptyText = String.Empty;
		/// <summary>
		/// Default true and false texts joined by ';', the form BooleanFormat splits.
		/// </summary>
		internal static string BooleanFormatDefault = String.Concat(bool.TrueString, ";", bool.FalseString);
		internal static string TrueTextDefault = bool.TrueString;
		internal static string FalseTextDefault = bool.FalseString;

		private string caption;

		[Persistent]
		public string Caption
		{
			get { return this.caption; }
			set { this.caption = value; }
		}

		private string nullText = EmptyText;

		[Persistent]
		public string NullText
		{
			get { return this.nullText; }
			set { this.nullText = value; }
		}

		private string trueString = TrueTextDefault;
		private string falseString = FalseTextDefault;
		private string booleanFormat = BooleanFormatDefault;

		[Persistent]
		public string BooleanFormat
		{
			get { return this.booleanFormat; }
			set
			{
				// The texts are recomputed only on a change, splitting on ';' or ','. Yes;No gives
				// Yes and No, while Y alone gives Y and a null false text.
				if (this.booleanFormat != value)
				{
					this.booleanFormat = value;
					string[] vals = this.booleanFormat.Split(new char[] {';', ','});
					this.trueString = vals.Length > 0 ? vals[0] : null;
					this.falseString = vals.Length > 1 ? vals[1] : null;
				}
			}
		}

		internal string GetTrueText()
		{
			return this.trueString;
		}

		internal string GetFalseText()
		{
			return this.falseString;
		}

		private bool customMapped = false;

		/// <summary>
		/// Unlike the settings above, CustomMapped and BinaryEncoding carry no Persistent
		/// attribute.
		/// </summary>
		public bool CustomMapped
		{
			get { return this.customMapped; }
			set { this.customMapped = value; }
		}

		private Encoding binaryEncoding = null;

		public Encoding BinaryEncoding
		{
			get { return binaryEncoding; }
			set { binaryEncoding = value; }
		}
	}
}
