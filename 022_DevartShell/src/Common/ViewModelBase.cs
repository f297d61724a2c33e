using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.Shell.Common
{
  /// <summary>
  /// Base of the view models of parts 003, 005, 012: raises PropertyChanged (for one property or several), and sets a field, or a property named by an
  /// expression (such as () => Options.SheetId), only when the value differs, then raises PropertyChanged.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void OnPropertyChanged(params string[] propertyNames)
    {
      foreach (string propertyName in propertyNames)
        OnPropertyChanged(propertyName);
    }

    protected bool SetPropertyValue<T>(ref T field, T value, Func<T, T, bool> equals = null, [CallerMemberName] string propertyName = null)
    {
      if (equals != null ? equals(field, value) : Equals(field, value))
        return false;
      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    protected bool SetPropertyValue<T>(Expression<Func<T>> property, T value, Func<T, T, bool> equals = null, [CallerMemberName] string propertyName = null)
    {
      var member = (MemberExpression)property.Body;
      object target = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
      T current = property.Compile()();
      if (equals != null ? equals(current, value) : Equals(current, value))
        return false;
      if (member.Member is PropertyInfo propertyInfo)
        propertyInfo.SetValue(target, value, null);
      else
        ((FieldInfo)member.Member).SetValue(target, value);
      OnPropertyChanged(propertyName);
      return true;
    }
  }
}
