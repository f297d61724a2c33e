/*
 * Registers the SQL Server editors with the DevExpress editor registry. It also defines the thin
 * editor controls that point back to those registrations. Each SqlLobEditorClassInfo gives its
 * editor a SqlLobData whose SqlType is chosen from the editor or repository type. Blob and binary
 * editors convert as binary, XML as XML, and clob and CLR-type editors as character data. The
 * editor controls override only what differs from the base: how null binary is displayed, and
 * clearing cached XML text when the value changes.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.SqlTypes;
using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
	public class SqlLobEditPainter : LobEditPainter
	{
		public SqlLobEditPainter(Image image) : base(image)
		{
		}
	}

	/// <summary>
	/// Static fields initialize in textual order, so image is loaded before the infos that use it.
	/// All the large-object infos share that one image.
	/// </summary>
	public static class SqlLobEditInfo
	{
		private static Image image = ServiceManager.Images.GetImage(2209);

		/// <summary>
		/// The bit editor uses a plain EditorClassInfo, so it gets no SqlLobData.
		/// </summary>
		public static readonly EditorClassInfo BitInfo = new EditorClassInfo("SqlBitEdit", typeof(Editors.SqlBitEdit), typeof(Editors.RepositoryItemSqlBitEdit), typeof(DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo), new DevExpress.XtraEditors.Drawing.CheckEditPainter(), false);

		public static readonly EditorClassInfo BinaryInfo = new SqlLobEditorClassInfo("SqlBinaryEdit", typeof(Editors.SqlBinaryEdit), typeof(Editors.RepositoryItemSqlBinaryEdit), typeof(Editors.SqlBinaryEditViewInfo), new ClobEditPainter(SqlLobEditInfo.image), false, SqlLobEditInfo.image);

		public static readonly EditorClassInfo ClrInfo = new SqlLobEditorClassInfo("ClrTypeEdit", typeof(Editors.ClrTypeEdit), typeof(Editors.RepositoryItemClrTypeEdit), typeof(Editors.ClrTypeEditViewInfo), new ClobEditPainter(SqlLobEditInfo.image), false, SqlLobEditInfo.image);

		public static readonly EditorClassInfo BlobInfo = new SqlLobEditorClassInfo("SqlBlobEdit", typeof(Editors.SqlBlobEdit), typeof(Editors.RepositoryItemSqlBlobEdit), typeof(BlobEditViewInfo), new SqlLobEditPainter(SqlLobEditInfo.image), false, SqlLobEditInfo.image);

		public static readonly EditorClassInfo ClobInfo = new SqlLobEditorClassInfo("SqlClobEdit", typeof(Editors.SqlClobEdit), typeof(Editors.RepositoryItemSqlClobEdit), typeof(ClobEditViewInfo), new ClobEditPainter(SqlLobEditInfo.image), false, SqlLobEditInfo.image);

		public static readonly EditorClassInfo XmlInfo = new SqlLobEditorClassInfo("SqlXmlEdit", typeof(Editors.SqlXmlEdit), typeof(Editors.RepositoryItemSqlXmlEdit), typeof(Editors.SqlXmlEditViewInfo), new Editors.SqlXmlEditPainter(SqlLobEditInfo.image), false, SqlLobEditInfo.image);
	}

	/// <summary>
	/// Picks the SqlLobData type from the types being registered: binary first, then XML, and Char
	/// for everything else.
	/// </summary>
	public class SqlLobEditorClassInfo : LobEditorClassInfo
	{
		public SqlLobEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image) : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
		{
			// The editor type is checked first, so blob and binary editors always get Binary data.
			if (editorType == typeof(Editors.SqlBlobEdit) || editorType == typeof(Editors.SqlBinaryEdit))
			{
				base.LobData = new Editors.SqlLobData(SqlType.Binary);
				return;
			}
			// XML is recognized by its repository item type, because SqlXmlEdit derives from
			// SqlClobEdit.
			if (repositoryType == typeof(Editors.RepositoryItemSqlXmlEdit))
			{
				base.LobData = new Editors.SqlLobData(SqlType.Xml);
				return;
			}
			// Clob and CLR-type editors both end up here and get Char data.
			base.LobData = new Editors.SqlLobData(SqlType.Char);
		}
	}
}

namespace Devart.SytaTor.SqlServer.Editors
{
	internal class SqlBinaryEdit : LobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BinaryInfo;
			}
		}

		protected override void UpdateMaskBoxDisplayText()
		{
			// Null, DBNull and a SQL-null SqlBinary all clear the mask box to an empty string;
			// other values use the base formatting.
			if (base.EditValue == null || base.EditValue == DBNull.Value || (base.EditValue is SqlBinary && ((SqlBinary)base.EditValue).IsNull))
			{
				this.MaskBox.SetEditValue(string.Empty, string.Empty, true);
				return;
			}
			base.UpdateMaskBoxDisplayText();
		}
	}

	internal class ClrTypeEdit : ClobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.ClrInfo;
			}
		}
	}

	internal class SqlBlobEdit : LobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BlobInfo;
			}
		}
	}

	internal class SqlClobEdit : ClobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.ClobInfo;
			}
		}
	}

	internal class SqlXmlEdit : SqlClobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.XmlInfo;
			}
		}

		protected override void OnEditValueChanged()
		{
			// Clears the cached text for both the new and the old value, so neither key keeps
			// stale XML text.
			base.OnEditValueChanged();
			((RepositoryItemSqlXmlEdit)base.Properties).InvalidateDisplayText(base.EditValue);
			((RepositoryItemSqlXmlEdit)base.Properties).InvalidateDisplayText(base.OldEditValue);
		}
	}

	internal class SqlBitEdit : CheckEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BitInfo;
			}
		}
	}
}
