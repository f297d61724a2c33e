// Stand-in for DevExpress MVVM (not served): the view-model base and the list helper that the document history's
// session view models use, written from those callers; property changes go out through INotifyPropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm
{
  public abstract class BindableBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
    {
      RaisePropertyChanged(GetPropertyName(expression));
    }

    protected void RaisePropertiesChanged(params string[] propertyNames)
    {
      foreach (string name in propertyNames)
        RaisePropertyChanged(name);
    }

    protected void RaisePropertiesChanged<T1, T2, T3, T4, T5>(Expression<Func<T1>> expression1, Expression<Func<T2>> expression2,
      Expression<Func<T3>> expression3, Expression<Func<T4>> expression4, Expression<Func<T5>> expression5)
    {
      RaisePropertiesChanged(GetPropertyName(expression1), GetPropertyName(expression2), GetPropertyName(expression3),
        GetPropertyName(expression4), GetPropertyName(expression5));
    }

    /// <summary>
    /// Stores the value and raises PropertyChanged only when it differs from the stored one.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, string propertyName)
    {
      if (EqualityComparer<T>.Default.Equals(storage, value))
        return false;
      storage = value;
      RaisePropertyChanged(propertyName);
      return true;
    }

    private static string GetPropertyName<T>(Expression<Func<T>> expression)
    {
      return ((MemberExpression)expression.Body).Member.Name;
    }
  }
}

namespace DevExpress.Data.Extensions
{
  public static class ListExtensions
  {
    /// <summary>The index of the first item that matches, or -1.</summary>
    public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
    {
      for (int i = 0; i < list.Count; i++)
        if (match(list[i]))
          return i;
      return -1;
    }
  }
}

// Marker types: the document history's code-behind of its WPF views imports these namespaces but names nothing in them.
namespace DevExpress.Mvvm.UI
{
  public interface IMvvmUIMarker { }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
  public interface IInteractivityMarker { }
}
