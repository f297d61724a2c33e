/*
 * Paints LOB cells as a button editor that can replace the cell text with a centered icon.
 * NeedDrawIcon decides this: when it returns true, DrawText is skipped and DrawContent draws the
 * icon after the base content, so the icon takes the text's place.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{
	public class LobEditPainter : ButtonEditPainter
	{
		protected Image image;
		
		public LobEditPainter( Image image )
		{
			this.image = image;
		}

		/// <summary>
		/// The base rule shows the icon when the item's DisplayIcon is on and the value is not
		/// null; vi.Item must implement IRepositoryItemLobEdit.
		/// </summary>
		protected internal virtual bool NeedDrawIcon( BaseEditViewInfo vi )
		{
			IRepositoryItemLobEdit repositoryItem = vi.Item as IRepositoryItemLobEdit;
			return repositoryItem.DisplayIcon && !MiscUtils.IsNull( vi.EditValue );
		}

		protected override void DrawButtons( ControlGraphicsInfoArgs info )
		{
			BaseEditViewInfo viewInfo = info.ViewInfo;
			GridCellInfo gci = viewInfo.Tag as GridCellInfo;
			// Buttons are hidden only for a grid cell in a read-only column that shows no icon;
			// outside a grid they are always drawn.
			if( gci == null || gci.Column == null || !gci.Column.ReadOnly || NeedDrawIcon( viewInfo ) )
				base.DrawButtons( info );
		}

		protected override void DrawText( ControlGraphicsInfoArgs info )
		{
			if( !NeedDrawIcon(info.ViewInfo) )
				base.DrawText( info );
		}

		protected override void DrawContent( ControlGraphicsInfoArgs info )
		{
			base.DrawContent( info );
			BaseEditViewInfo vi = info.ViewInfo;
			if( NeedDrawIcon( vi ) )
				LobEditPainter.DrawLobIcon( this.image, info );
		}

		public static void DrawLobIcon( Image image, ControlGraphicsInfoArgs info )
		{
			BaseEditViewInfo vi = info.ViewInfo;
			if( image == null )
				return;

			Rectangle r = vi.Bounds;
			ButtonEditViewInfo bevi = vi as ButtonEditViewInfo;
			if( bevi != null )
				r = bevi.MaskBoxRect;
			
			int imgWidth = image.Width;
			int imgHeight = image.Height;

			// When printing, the target rectangle and the icon size are converted from pixels to
			// document units and rounded to the nearest unit before centering.
			if( info.Paint is XPrintPaint )
			{
				RectangleF rectF = new RectangleF( r.X, r.Y, r.Width, r.Height );
				rectF = GraphicsUnitConverter.PixelToDoc( rectF );
				r.X = (int)( rectF.X + 0.5f );
				r.Y = (int)( rectF.Y + 0.5f );
				r.Width = ( int )( rectF.Right - rectF.Left + 0.5f );
				r.Height = ( int )( rectF.Bottom - rectF.Top + 0.5f );

				rectF.Location = PointF.Empty;
				rectF.Size = new SizeF( imgWidth, imgHeight );
				rectF = GraphicsUnitConverter.PixelToDoc( rectF );
				imgWidth = (int)( rectF.Width + 0.5f );
				imgHeight = (int)( rectF.Height + 0.5f );
			}

			// Centers within the mask box area for button editors, or within the bounds otherwise:
			// a 100-pixel-wide area and a 16-pixel image give X = r.X + 42.
			int imageX = r.X + ( r.Width - imgWidth ) / 2;
			int imageY = r.Y + ( r.Height - imgHeight ) / 2;
			info.Graphics.DrawImage( image, imageX, imageY, image.Width, image.Height );
		}
	}
}
