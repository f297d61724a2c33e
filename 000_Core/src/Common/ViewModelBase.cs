using System.ComponentModel;

namespace Devart.Shell.Common
{
  /// <summary>
  /// Base of the view models that screens bind to: raises PropertyChanged for the property named.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
