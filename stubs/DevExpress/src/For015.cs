// Stand-in for the DevExpress suite (not served by any registry): the members 015 (find invalid objects) calls.
using System.ComponentModel;

namespace DevExpress.Mvvm
{
  /// <summary>
  /// Base of view models: raises PropertyChanged for one or several property names.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void RaisePropertiesChanged(params string[] propertyNames)
    {
      foreach (string name in propertyNames)
        RaisePropertyChanged(name);
    }
  }
}
