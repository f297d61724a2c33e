/*
 * A LobEdit variant whose editor class info is the blob entry of LobEditInfo.
 */
namespace Devart.SytaTor
{

	class BlobEdit : LobEdit
	{

		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
		{
			get { return Devart.SytaTor.LobEditInfo.BlobInfo; }
		}
	}

}
