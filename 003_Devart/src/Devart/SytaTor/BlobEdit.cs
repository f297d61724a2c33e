/*
 * Binds the binary large-object editor to its shared class info.
 */
namespace Devart.SytaTor
{
	class BlobEdit : Devart.SytaTor.LobEdit
	{
		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo => Devart.SytaTor.LobEditInfo.BlobInfo;
	}
}
