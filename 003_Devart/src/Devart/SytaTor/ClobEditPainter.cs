/*
 * Paints the text LOB icon only when the view info, which must be a ClobEditViewInfo, reports long
 * text.
 */
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.SytaTor
{
	public class ClobEditPainter : LobEditPainter
	{
		public ClobEditPainter( Image img ) : base( img ) { }

		protected internal override bool NeedDrawIcon( BaseEditViewInfo vi )
		{
			return ( (ClobEditViewInfo)vi ).HasLongText;
		}
	}
}
