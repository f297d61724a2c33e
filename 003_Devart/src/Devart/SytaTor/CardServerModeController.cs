/*
 * Server-mode data controller whose selection is handled by a CardSelectionController bound to
 * this controller.
 */
namespace Devart.SytaTor
{
	using DevExpress.Data.Selection;

	internal class CardServerModeController : DataGridServerModeController
	{
		protected override SelectionController CreateSelectionController()
		{
			return new CardSelectionController(this);
		}
	}
}
