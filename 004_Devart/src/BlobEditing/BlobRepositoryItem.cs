/*
 * Blob repository item that only names its editor SqlBlobEdit and binds it to
 * SqlLobEditInfo.BlobInfo.
 */
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraEditors.Registrator;

namespace BlobEditing
{
	internal class BlobRepositoryItem : RepositoryItemBlobEdit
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
}
