using Devart.Shell;
using Devart.Shell.Common;

namespace dd
{
  /// <summary>
  /// View model of a licence screen: the product it works for and the form that shows it.
  /// </summary>
  internal abstract class NotifyingViewModel : ViewModelBase
  {
    private readonly IProductInfo productInfo;
    private object view;

    protected NotifyingViewModel(IProductInfo productInfo)
    {
      this.productInfo = productInfo;
    }

    public IProductInfo GetProductInfo()
    {
      return productInfo;
    }

    public object GetView()
    {
      return view;
    }

    public void SetView(object value)
    {
      view = value;
    }
  }
}
