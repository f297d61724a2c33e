namespace cr
{
  /// <summary>
  /// Published with the product info when the user asks to deactivate the product.
  /// </summary>
  internal class DeactivateProductEvent : Devart.Shell.CompositePresentationEvent<Devart.Shell.IProductInfo>
  {
  }
}
