namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
  /// <summary>
  /// The page that shows the search parameters, told when the parameters are being updated (the connection opens
  /// and its databases load), when they are ready, and when the update ends.
  /// </summary>
  internal interface IWizardDialogPage
  {
    void SetUpdatingState();

    void SetReadyState(object parameters);

    void ResetState();
  }
}
