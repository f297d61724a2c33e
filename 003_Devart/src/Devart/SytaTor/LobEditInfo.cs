/*
 * Builds the DevExpress class infos for the binary and text LOB editors once, in a static
 * singleton. It exposes them along with fresh repository items and the long-string test. Each
 * class info pairs its editor, repository item and view info types with a painter that carries an
 * image fetched from the image service.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{
	public class LobEditInfo
	{
		/// <summary>
		/// Created by the static initializer, so the image service must be available when any
		/// member of this class is first used.
		/// </summary>
		private static LobEditInfo lobInfo = new LobEditInfo( );

		EditorClassInfo blobInfo;
		EditorClassInfo clobInfo;

		LobEditInfo( )
		{
			Image img = ServiceManager.Images.GetImage( 2209 );
			blobInfo = new LobEditorClassInfo( "BlobEdit", typeof( BlobEdit ), typeof( RepositoryItemBlobEdit ), typeof( BlobEditViewInfo ),
				new LobEditPainter( img ), false, img );
			
			img = ServiceManager.Images.GetImage( 2208 );
			clobInfo = new LobEditorClassInfo( "ClobEdit", typeof( ClobEdit ), typeof( RepositoryItemClobEdit ), typeof( ClobEditViewInfo ),
				new ClobEditPainter( img ), false, img );
		}

		public static EditorClassInfo BlobInfo => lobInfo.blobInfo;
		public static EditorClassInfo ClobInfo => lobInfo.clobInfo;

		/// <summary>A new editor for a binary column's values (each column gets its own).</summary>
		public static RepositoryItem BlobEditItem => new RepositoryItemBlobEdit();

		/// <summary>A new editor for a long text column's values (each column gets its own).</summary>
		public static RepositoryItem ClobEditItem => new RepositoryItemClobEdit();

		/// <summary>
		/// Non-string values, null included, are never long; a 2001-character string is long, a
		/// 2000-character one is not.
		/// </summary>
		public static bool IsLongString( object editValue)
		{
			string val = editValue as string;
			if( val == null )
				return false;

			return IsLongString( val.Length );
		}

		public static bool IsLongString( int length )
		{
			return IsLongString( (long)length );
		}

		public static bool IsLongString( long length )
		{
			return length > 2000L;
		}
	}
}
