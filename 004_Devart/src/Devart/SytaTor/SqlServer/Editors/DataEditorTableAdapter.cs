/*
 * Adapts SQL Server value types to the shell's grid editors for large objects, time, bit and
 * user-defined CLR types. SqlLobData converts between provider values (SqlBinary, SqlString,
 * SqlXml, SqlGeometry) and the plain bytes or strings the base Lob edits. It keeps the column's
 * SqlType and the string's locale id so that edited content is rebuilt as the right provider type.
 * The repository items take their editor class info from SqlLobEditInfo, build display text (hex
 * for binary below the long-string threshold, truncated and cached text for XML) and implement
 * IProviderValueConverter to turn edited values back into provider values. The view infos decide
 * when a value is too long to show inline, and they reset cached text when the edit value changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Microsoft.SqlServer.Types;

namespace Devart.SytaTor.SqlServer.Editors
{
	using FormatInfo = DevExpress.Utils.FormatInfo;

	internal static class SqlDataEditorIds
	{
		public static readonly Guid ModuleId = new Guid("{D71C7485-51AF-4902-B843-4D071AB041D5}");
	}

	/// <summary>
	/// Holds one large-object cell value for the lob editors. The SqlType given to the constructor
	/// decides how FromString and FromBytes rebuild provider values.
	/// </summary>
	internal class SqlLobData : Lob
	{
		/// <summary>
		/// The base is told the value is binary only for SqlType.Binary; Xml and Char are both
		/// handled as text.
		/// </summary>
		public SqlLobData(SqlType type) : base(type == SqlType.Binary)
		{
			this.sqlType = type;
		}

		public override Guid Provider
		{
			get
			{
				return Constants.SqlProviderId;
			}
		}

		/// <summary>
		/// When the stored content is already a SqlBinary, SqlString, SqlXml or SqlGeometry, it is
		/// returned as is; any other non-null content goes through the base getter.
		/// </summary>
		public override object Value
		{
			get
			{
				if (this.Content != null)
				{
					object obj = this.content;
					if (obj is SqlBinary || obj is SqlString || obj is SqlXml || obj is SqlGeometry)
					{
						return this.content;
					}
				}
				else
				{
					return DBNull.Value;
				}
				return base.Value;
			}
			set
			{
				// Assigning the same reference again skips the base setter, so the conversion does
				// not run again.
				if (this.content != value)
				{
					base.Value = value;
				}
			}
		}

		/// <summary>
		/// Null and DBNull become DBNull.Value. Byte arrays, strings and geometries pass through,
		/// and SqlBinary is unwrapped to its bytes. Any other value, such as SqlXml or SqlString,
		/// becomes text through ToDisplayString.
		/// </summary>
		protected override object Content
		{
			get
			{
				if (this.content == null || this.content is DBNull)
				{
					return DBNull.Value;
				}
				if (this.content is byte[] || this.content is string || this.content is SqlGeometry)
				{
					return this.content;
				}
				if (this.content is SqlBinary)
				{
					return ((SqlBinary)this.content).Value;
				}
				return SqlLobData.ToDisplayString(this.content);
			}
			// Edited bytes or text are turned back into a provider value by FromBytes or
			// FromString. Null is stored as DBNull.Value, and other objects are stored unchanged.
			set
			{
				if (value == null)
				{
					value = DBNull.Value;
				}
				if (value is DBNull)
				{
					this.content = value;
					return;
				}
				byte[] array = value as byte[];
				if (array != null)
				{
					this.content = this.FromBytes(array);
					return;
				}
				string text = value as string;
				if (text != null)
				{
					this.content = this.FromString(text);
					return;
				}
				this.content = value;
			}
		}

		/// <summary>
		/// Returns null for null or SQL-null values, the XML text for SqlXml, and ToString for
		/// anything else.
		/// </summary>
		public static string ToDisplayString(object v)
		{
			if (v == null || (v is System.Data.SqlTypes.INullable && ((System.Data.SqlTypes.INullable)v).IsNull))
			{
				return null;
			}
			SqlXml sqlXml = v as SqlXml;
			if (sqlXml != null)
			{
				try
				{
					return sqlXml.Value;
				}
				catch (XmlException ex)
				{
					// An XML parse error is rethrown as MessageException, and the original
					// exception is kept as the inner one.
					throw new MessageException(ex.Message, ex);
				}
			}
			return v.ToString();
		}

		/// <summary>
		/// A Geometry request returns the stored SqlGeometry. Any other request, when the detected
		/// format is Geometry, returns the geometry's text instead of the base formatting.
		/// </summary>
		public override object GetFormattedValue(LobFormat format)
		{
			if (format == LobFormat.Geometry)
			{
				return this.GetGeometry();
			}
			if (format != LobFormat.Geometry && base.DetectedFormat == LobFormat.Geometry)
			{
				return this.GetGeometryText();
			}
			return base.GetFormattedValue(format);
		}

		public object FromString(string s)
		{
			switch (this.sqlType)
			{
			// Binary text is turned into bytes with Encoding.Default, and FromBytes reverses this
			// with the same encoding for Char columns.
			case SqlType.Binary:
				return new SqlBinary(Encoding.Default.GetBytes(s));
			case SqlType.Xml:
			{
				// The UTF-16 bytes are written after the Unicode preamble, so SqlXml reads the
				// stream as UTF-16.
				byte[] bytes = Encoding.Unicode.GetBytes(s);
				byte[] preamble = Encoding.Unicode.GetPreamble();
				MemoryStream stream = new MemoryStream(bytes.Length + preamble.Length);
				stream.Write(preamble, 0, preamble.Length);
				stream.Write(bytes, 0, bytes.Length);
				// The stream is rewound after writing; otherwise SqlXml would start reading at the
				// end.
				stream.Seek(0L, SeekOrigin.Begin);
				SqlXml sqlXml = new SqlXml(stream);
				// Parsing now makes malformed XML fail at the edit, not later when the value is
				// used.
				this.ValidateXml(sqlXml);
				return sqlXml;
			}
			}
			// lcid is captured by SetValue from a loaded SqlString. A value of zero or less means
			// no locale is known, so the default SqlString constructor is used.
			if (this.lcid <= 0)
			{
				return new SqlString(s);
			}
			return new SqlString(s, this.lcid);
		}

		public object FromBytes(byte[] b)
		{
			switch (this.sqlType)
			{
			case SqlType.Binary:
				return new SqlBinary(b);
			case SqlType.Xml:
			{
				// The bytes go to SqlXml without an added preamble, so the reader works out the
				// encoding from the data itself.
				SqlXml sqlXml = new SqlXml(new MemoryStream(b));
				this.ValidateXml(sqlXml);
				return sqlXml;
			}
			default:
				return new SqlString(Encoding.Default.GetString(b));
			}
		}

		/// <summary>
		/// An Xml column always reports Xml whatever the value is. A SqlGeometry reports Geometry,
		/// and everything else is left to the base.
		/// </summary>
		protected override LobFormat DetectFormat(object value)
		{
			if (this.sqlType == SqlType.Xml)
			{
				return LobFormat.Xml;
			}
			if (value is SqlGeometry)
			{
				return LobFormat.Geometry;
			}
			return base.DetectFormat(value);
		}

		/// <summary>
		/// Clears the remembered locale for anything but text. A plain string keeps the lcid of the
		/// SqlString loaded earlier, so user-typed text is rebuilt with that locale. Provider
		/// wrappers are then unwrapped to bytes or text before reaching the base.
		/// </summary>
		protected override void SetValue(object value)
		{
			if (!(value is string) && !(value is SqlString))
			{
				this.lcid = 0;
			}
			if (MiscUtils.IsNull(value))
			{
				base.SetValue(DBNull.Value);
				return;
			}
			if (value is SqlBinary)
			{
				SqlBinary sqlBinary = (SqlBinary)value;
				base.SetValue(sqlBinary.Value);
				return;
			}
			if (value is SqlString)
			{
				SqlString sqlString = (SqlString)value;
				this.lcid = sqlString.LCID;
				base.SetValue(sqlString.Value);
				return;
			}
			SqlXml sqlXml = value as SqlXml;
			if (sqlXml != null)
			{
				base.SetValue(sqlXml.Value);
				return;
			}
			if (value is SqlGeometry)
			{
				// DetectedFormat is set before the value is stored, so GetFormattedValue handles
				// the geometry as geometry.
				base.DetectedFormat = LobFormat.Geometry;
				base.SetValue(value);
				return;
			}
			// Other types from the Microsoft.SqlServer.Types assembly are stored as their ToString
			// text. If that throws, the method returns without storing anything.
			if (value.GetType().Assembly.FullName.Contains("Microsoft.SqlServer.Types"))
			{
				try
				{
					base.SetValue(value.ToString());
					return;
				}
				catch
				{
					return;
				}
			}
			base.SetValue(value);
		}

		protected SqlGeometry GetGeometry()
		{
			return this.content as SqlGeometry;
		}

		protected string GetGeometryText()
		{
			SqlGeometry sqlGeometry = this.content as SqlGeometry;
			if (sqlGeometry != null)
			{
				return sqlGeometry.ToString();
			}
			return string.Empty;
		}

		private void ValidateXml(SqlXml xml)
		{
			try
			{
				// Reading Value forces a full parse of the XML.
				_ = xml.Value;
			}
			catch (XmlException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Fixed by the constructor and used in every conversion branch.
		/// </summary>
		private SqlType sqlType;

		/// <summary>
		/// A locale id copied from the last SqlString value; 0 means none.
		/// </summary>
		private int lcid;
	}

	internal class SqlTimeEdit : TimeEditor
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return RepositoryItemSqlTimeEdit.EditorInfo;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Seven fraction digits match the resolution of a TimeSpan tick, 100 nanoseconds.
			base.Properties.EditMask = "HH:mm:ss.fffffff";
		}
	}

	internal class RepositoryItemSqlTimeEdit : RepositoryItemTimeEdit, IProviderValueConverter
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return RepositoryItemSqlTimeEdit.EditorInfo;
			}
		}

		/// <summary>
		/// The time editor produces a DateTime, but the provider needs a time of day. For example,
		/// 1900-01-01 13:45:00 becomes the TimeSpan 13:45:00.
		/// </summary>
		public object ConvertToProviderValue(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).TimeOfDay;
			}
			return value;
		}

		public static readonly EditorClassInfo EditorInfo = new EditorClassInfo("SqlTimeEdit", typeof(SqlTimeEdit), typeof(RepositoryItemSqlTimeEdit), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), false);
	}

	internal class RepositoryItemClrTypeEdit : RepositoryItemClobEdit, IProviderValueConverter
	{
		public RepositoryItemClrTypeEdit() : this(null)
		{
		}

		public RepositoryItemClrTypeEdit(Type clrType)
		{
			this.ClrType = clrType;
		}

		public Type ClrType
		{
			get
			{
				return this.clrType;
			}
			set
			{
				this.clrType = value;
			}
		}

		public override bool AllowFilter
		{
			get
			{
				return false;
			}
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.ClrInfo;
			}
		}

		public override string EditorTypeName
		{
			get
			{
				return "ClrTypeEdit";
			}
		}

		/// <summary>
		/// Byte arrays are shown as prefixed hex. Past the long-string threshold they show no text,
		/// and ClrTypeEditViewInfo then reports long text.
		/// </summary>
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (base.IsNullValue(editValue))
			{
				return base.NullText;
			}
			byte[] array = editValue as byte[];
			if (array == null)
			{
				return base.GetDisplayText(format, editValue);
			}
			if (LobEditInfo.IsLongString(array.Length))
			{
				return string.Empty;
			}
			return MiscUtils.ToHexWithPrefix(array);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			this.ClrType = ((RepositoryItemClrTypeEdit)item).ClrType;
		}

		/// <summary>
		/// The value is returned unchanged when there is no target type, the target is object, the
		/// value is null, or the value already has the target type. Otherwise its text is wrapped
		/// in a SqlString and passed to the type's public static Parse.
		/// </summary>
		public object ConvertToProviderValue(object value)
		{
			if (this.ClrType == null || this.ClrType == typeof(object) || MiscUtils.IsNull(value) || value.GetType() == this.ClrType)
			{
				return value;
			}
			System.Data.SqlTypes.SqlString arg = (value is System.Data.SqlTypes.SqlString) ? ((System.Data.SqlTypes.SqlString)value) : new System.Data.SqlTypes.SqlString(value.ToString());
			try
			{
				return this.ClrType.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public).Invoke(null, new object[]
				{
					arg
				});
			}
			catch (TargetInvocationException ex)
			{
				// Reflection wraps the exception that Parse throws, so the inner exception is
				// unwrapped and shown as a message.
				Exception innerException = ex.InnerException ?? ex;
				throw new MessageException(innerException.Message, innerException);
			}
		}

		private Type clrType;
	}

	internal class RepositoryItemSqlXmlEdit : RepositoryItemSqlClobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.XmlInfo;
			}
		}

		public override string EditorTypeName
		{
			get
			{
				return "SqlXmlEdit";
			}
		}

		public override void Assign(RepositoryItem item)
		{
			// The source's cache dictionary instance is shared, not copied, so items assigned from
			// one another see the same cached texts.
			this.displayTexts = ((RepositoryItemSqlXmlEdit)item).displayTexts;
			base.Assign(item);
		}

		/// <summary>
		/// Cached text is returned first. Otherwise the XML is written node by node as a fragment,
		/// and writing stops once the output passes the long-string threshold, with "..." appended
		/// if nodes remain. The result is cached under the edit value object.
		/// </summary>
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (editValue != null && this.displayTexts.ContainsKey(editValue))
			{
				return this.displayTexts[editValue];
			}
			XmlReader reader = null;
			MiscUtils.DoIfImplements<SqlXml>(editValue, delegate(SqlXml v)
			{
				reader = v.CreateReader();
			}, null);
			if (reader != null)
			{
				StringWriter stringWriter = new StringWriter();
				XmlWriter xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings
				{
					CloseOutput = false,
					ConformanceLevel = ConformanceLevel.Fragment
				});
				// A new reader is positioned before the first node. Read moves it onto the first
				// node, and WriteNode then advances it past each node it writes.
				if (reader.ReadState == ReadState.Initial)
				{
					reader.Read();
				}
				while (!reader.EOF)
				{
					xmlWriter.WriteNode(reader, true);
					xmlWriter.Flush();
					stringWriter.Flush();
					if (LobEditInfo.IsLongString(stringWriter.GetStringBuilder().Length))
					{
						if (!reader.EOF)
						{
							stringWriter.Write("...");
						}
						break;
					}
				}
				stringWriter.Flush();
				string text = stringWriter.ToString();
				this.displayTexts[editValue] = text;
				return text;
			}
			// Values that are not SqlXml fall back to the base text.
			return base.GetDisplayText(format, editValue);
		}

		/// <summary>
		/// Drops the cached text for one value. SqlXmlEdit calls this for the new and the old value
		/// whenever its value changes.
		/// </summary>
		public void InvalidateDisplayText(object editValue)
		{
			if (editValue != null && this.displayTexts.ContainsKey(editValue))
			{
				this.displayTexts.Remove(editValue);
			}
		}

		protected override void Dispose(bool disposing)
		{
			this.displayTexts = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Display texts are keyed by the edit value object, so a cached entry is found again only
		/// through an equal key.
		/// </summary>
		private Dictionary<object, string> displayTexts = new Dictionary<object, string>();
	}

	internal class RepositoryItemSqlBitEdit : RepositoryItemCheckEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BitInfo;
			}
		}

		/// <summary>
		/// Indeterminate maps to SqlBoolean.Null, Checked to True, and any other state to False.
		/// </summary>
		public override object GetValueByState(CheckState state)
		{
			if (state == CheckState.Indeterminate)
			{
				return SqlBoolean.Null;
			}
			if (state != CheckState.Checked)
			{
				return SqlBoolean.False;
			}
			return SqlBoolean.True;
		}

		/// <summary>
		/// A SqlBoolean maps back as True to Checked, False to Unchecked and Null to Indeterminate;
		/// other values use the base mapping.
		/// </summary>
		protected override CheckState GetStateByValue(object editValue, bool notVisibleUncheckState)
		{
			if (!(editValue is SqlBoolean))
			{
				return base.GetStateByValue(editValue, notVisibleUncheckState);
			}
			SqlBoolean sqlBoolean = (SqlBoolean)editValue;
			if (sqlBoolean.IsTrue)
			{
				return CheckState.Checked;
			}
			if (sqlBoolean.IsFalse)
			{
				return CheckState.Unchecked;
			}
			return CheckState.Indeterminate;
		}
	}

	internal class RepositoryItemSqlBinaryEdit : RepositoryItemClobEdit
	{
		public override string EditorTypeName
		{
			get
			{
				return "MsSqlBinaryEdit";
			}
		}

		public override TextEditStyles TextEditStyle
		{
			get
			{
				return TextEditStyles.HideTextEditor;
			}
		}

		/// <summary>
		/// Non-null values are cast to SqlBinary. Past the long-string threshold no text is shown;
		/// otherwise the bytes are shown as prefixed hex.
		/// </summary>
		public override string GetDisplayText(object value)
		{
			if (base.IsNullValue(value))
			{
				return base.NullText;
			}
			SqlBinary sqlBinary = (SqlBinary)value;
			if (LobEditInfo.IsLongString(sqlBinary.Length))
			{
				return string.Empty;
			}
			return MiscUtils.ToHexWithPrefix(sqlBinary.Value);
		}

		/// <summary>
		/// A SqlBinary counts as an empty string only when it holds zero bytes; other values use
		/// the base rule.
		/// </summary>
		public override bool HasEmptyString(object value)
		{
			if (!(value is SqlBinary))
			{
				return base.HasEmptyString(value);
			}
			return ((SqlBinary)value).Length == 0 && !((SqlBinary)value).IsNull;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BinaryInfo;
			}
		}
	}

	internal class SqlBinaryEditViewInfo : ClobEditViewInfo
	{
		public SqlBinaryEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		/// <summary>
		/// Null is never long. Otherwise the byte length of the SqlBinary is checked against the
		/// shared long-string threshold.
		/// </summary>
		public override bool HasLongText
		{
			get
			{
				if (MiscUtils.IsNull(base.EditValue))
				{
					return false;
				}
				return LobEditInfo.IsLongString(((SqlBinary)base.EditValue).Length);
			}
		}
	}

	internal class SqlXmlEditViewInfo : ClobEditViewInfo
	{
		public SqlXmlEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		/// <summary>
		/// The item's display text is computed once and reused until EditValue changes to a
		/// different object.
		/// </summary>
		public override string DisplayText
		{
			get
			{
				string result;
				if ((result = this.displayText) == null)
				{
					result = (this.displayText = base.Item.GetDisplayText(base.EditValue));
				}
				return result;
			}
		}

		public override object EditValue
		{
			get
			{
				return base.EditValue;
			}
			set
			{
				if (value != base.EditValue)
				{
					this.displayText = null;
				}
				base.EditValue = value;
			}
		}

		private string displayText;
	}

	internal class SqlXmlEditPainter : ClobEditPainter
	{
		public SqlXmlEditPainter(System.Drawing.Image image) : base(image)
		{
		}

		protected override bool NeedDrawIcon(BaseEditViewInfo viewInfo)
		{
			return false;
		}
	}

	internal class ClrTypeEditViewInfo : ClobEditViewInfo
	{
		public ClrTypeEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		/// <summary>
		/// Byte arrays are measured by their length; any other value uses the base rule.
		/// </summary>
		public override bool HasLongText
		{
			get
			{
				if (MiscUtils.IsNull(base.EditValue))
				{
					return false;
				}
				byte[] array = base.EditValue as byte[];
				if (array == null)
				{
					return base.HasLongText;
				}
				return LobEditInfo.IsLongString(array.Length);
			}
		}

		public override object EditValue
		{
			get
			{
				return base.EditValue;
			}
			set
			{
				// After storing, the item's text box is hidden for byte arrays, which are shown as
				// hex. For any other value it is set back to standard editing.
				base.EditValue = value;
				((RepositoryItemClobEdit)base.Item).SilentSetTextEditStyle((base.EditValue is byte[]) ? TextEditStyles.HideTextEditor : TextEditStyles.Standard);
			}
		}
	}

	internal class RepositoryItemSqlBlobEdit : RepositoryItemBlobEdit
	{
		public override string EditorTypeName
		{
			get
			{
				return "SqlBlobEdit";
			}
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BlobInfo;
			}
		}
	}

	internal class RepositoryItemSqlClobEdit : RepositoryItemClobEdit
	{
		public override string EditorTypeName
		{
			get
			{
				return "SqlClobEdit";
			}
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.ClobInfo;
			}
		}
	}
}
