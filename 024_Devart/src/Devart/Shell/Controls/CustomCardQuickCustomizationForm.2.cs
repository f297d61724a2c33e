namespace Devart.Shell.Controls
{
  using DevExpress.XtraEditors.Repository;
  using DevExpress.XtraGrid.Views.Card;

  /// <summary>
  /// This form is an extension of QuickCustomization form
  /// that provides the ability to configure fields order, visibility, and caption text.
  /// </summary>
  internal class CustomCardQuickCustomizationForm : CardQuickCustomizationForm
  {
    public CustomCardQuickCustomizationForm(CardView view)
      : base(view)
    { }

    /// <summary>
    /// The popup closes on an outside click in every host except Eclipse. The cast assumes the base
    /// class always creates a popup container edit.
    /// </summary>
    protected override RepositoryItemPopupBase CreateRepositoryItem()
    {
      RepositoryItemPopupBase rItem = base.CreateRepositoryItem();
      if (ServiceManager.Shell.IdeType != IdeType.Eclipse)
        ((RepositoryItemPopupContainerEdit)rItem).CloseOnOuterMouseClick = true;
      return rItem;
    }
  }
}
