/*
 * Editor class info that also carries LOB data, created once per class info. The Lob flag is true
 * only for the BlobEdit editor type, and the setter lets callers replace the data.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;

namespace Devart.SytaTor
{
	public class LobEditorClassInfo : EditorClassInfo
	{
		ILobData lobData;
		public LobEditorClassInfo( string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image )
			: base( name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image )
		{
			lobData = new Lob( editorType == typeof( BlobEdit ) );
		}

		public ILobData LobData { get => lobData; set => lobData = value; }
	}
}
