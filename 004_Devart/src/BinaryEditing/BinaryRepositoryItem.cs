/*
 * Repository item for SQL Server binary cells that hides the inline text box, names its editor
 * MsSqlBinaryEdit and binds to SqlLobEditInfo.BinaryInfo. Null values show NullText, values whose
 * length LobEditInfo.IsLongString flags show nothing, and other values are formatted by
 * MiscUtils.ToHexWithPrefix.
 */
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.Shell.Common.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace BinaryEditing
{
	internal class BinaryRepositoryItem : RepositoryItemClobEdit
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

		public override string GetDisplayText(object editValue)
		{
			if (base.IsNullValue(editValue))
			{
				return base.NullText;
			}
			// A non-null value that is not a SqlBinary makes this cast throw InvalidCastException.
			SqlBinary value = (SqlBinary)editValue;
			if (LobEditInfo.IsLongString(value.Length))
			{
				return string.Empty;
			}
			return MiscUtils.ToHexWithPrefix(value.Value);
		}

		public override bool HasEmptyString(object editValue)
		{
			if (!(editValue is SqlBinary))
			{
				return base.HasEmptyString(editValue);
			}
			// A zero-length SqlBinary that is not null counts as empty, but SqlBinary.Null does
			// not.
			return ((SqlBinary)editValue).Length == 0 && !((SqlBinary)editValue).IsNull;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BinaryInfo;
			}
		}
	}
}
