/*
 * Card layout that, after the base computes its constants, widens cards to at least the field
 * caption width plus 50.
 */
namespace Devart.SytaTor
{
	using DevExpress.XtraGrid.Views.Card;
	using DevExpress.XtraGrid.Views.Card.ViewInfo;

	public class DataCardViewInfo : CardViewInfo
	{
		public DataCardViewInfo(CardView view) : base(view)
		{
		}

		protected override void CalcConstants()
		{
			base.CalcConstants();
			if (base.CardWidth < base.CardFieldCaptionWidth + 50)
			{
				base.CardWidth = base.CardFieldCaptionWidth + 50;
			}
		}
	}
}
