/*
 * Card-view quick customization form whose popup closes on a click outside it when running inside
 * an IDE (any IdeType other than None). The cast assumes the base repository item is a
 * RepositoryItemPopupContainerEdit.
 */
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraEditors.Repository;
using Devart.Shell;

namespace Devart.Shell.Controls
{
  class CustomCardQuickCustomizationForm : CardQuickCustomizationForm
  {
    public CustomCardQuickCustomizationForm(DevExpress.XtraGrid.Views.Card.CardView view)
      : base(view)
    {

    }

    protected override RepositoryItemPopupBase CreateRepositoryItem()
    {
      RepositoryItemPopupBase item = base.CreateRepositoryItem();
      if (ServiceManager.Shell.IdeType != IdeType.None)
      {
        ((RepositoryItemPopupContainerEdit)item).CloseOnOuterMouseClick = true;
      }
      return item;    
    }
  }
}
