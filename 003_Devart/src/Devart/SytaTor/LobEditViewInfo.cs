/*
 * Sizes and resets LOB editor view state, widening the client area when the painter will draw an
 * icon.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{
	public class LobEditViewInfo : DevExpress.XtraEditors.ViewInfo.PopupContainerEditViewInfo
	{
		public LobEditViewInfo( RepositoryItem item ) : base( item ) { }

		public override void Reset( )
		{
			base.Reset( );
			fEditValue = DBNull.Value;
		}

		protected override void CalcBestFitTextSize( Graphics g )
		{
			CalcTextSize( g, !string.IsNullOrEmpty( DisplayText ) );
		}

		protected override Size CalcClientSize( Graphics g )
		{
			Size res = base.CalcClientSize( g );
			// Null and plain object values keep the base size. Otherwise a painter created from
			// the item decides, and an icon adds 18 pixels of width.
			if( EditValue == null || EditValue.GetType( ) == typeof( object ) )
				return res;

			LobEditPainter painter = (LobEditPainter)Item.CreatePainter( );
			if( painter.NeedDrawIcon( this ) )
				res.Width += 18;

			return res;
		}
	}
}
