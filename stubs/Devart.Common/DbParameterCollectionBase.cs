// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the parameter list
// that the commands of stubs/Devart.Data.SqlServer and stubs/Devart.Data.SQLite share. A name is found with or
// without its prefix (@, : or $) and in any case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Devart.Common
{
  public abstract class DbParameterCollectionBase<TParameter> : DbParameterCollection
    where TParameter : DbParameter
  {
    private readonly List<TParameter> items = new List<TParameter>();

    public new TParameter this[int index]
    {
      get { return items[index]; }
      set { items[index] = value; }
    }

    public new TParameter this[string parameterName]
    {
      get { return items[CheckedIndexOf(parameterName)]; }
      set { items[CheckedIndexOf(parameterName)] = value; }
    }

    public TParameter Add(TParameter parameter)
    {
      items.Add(parameter);
      return parameter;
    }

    public override int Count => items.Count;
    public override object SyncRoot => ((ICollection)items).SyncRoot;
    public override bool IsFixedSize => false;
    public override bool IsReadOnly => false;
    public override bool IsSynchronized => false;

    public override int Add(object value)
    {
      items.Add((TParameter)value);
      return items.Count - 1;
    }

    public override void AddRange(Array values)
    {
      foreach (object value in values)
        Add(value);
    }

    public override void Clear() => items.Clear();
    public override bool Contains(object value) => items.Contains(value as TParameter);
    public override bool Contains(string value) => IndexOf(value) >= 0;
    public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
    public override IEnumerator GetEnumerator() => items.GetEnumerator();
    public override int IndexOf(object value) => items.IndexOf(value as TParameter);

    public override int IndexOf(string parameterName)
    {
      string name = BareName(parameterName);
      return items.FindIndex(p => string.Equals(BareName(p.ParameterName), name, StringComparison.OrdinalIgnoreCase));
    }

    public override void Insert(int index, object value) => items.Insert(index, (TParameter)value);
    public override void Remove(object value) => items.Remove(value as TParameter);
    public override void RemoveAt(int index) => items.RemoveAt(index);
    public override void RemoveAt(string parameterName) => items.RemoveAt(CheckedIndexOf(parameterName));
    protected override DbParameter GetParameter(int index) => items[index];
    protected override DbParameter GetParameter(string parameterName) => this[parameterName];
    protected override void SetParameter(int index, DbParameter value) => items[index] = (TParameter)value;
    protected override void SetParameter(string parameterName, DbParameter value) => this[parameterName] = (TParameter)value;

    private int CheckedIndexOf(string parameterName)
    {
      int index = IndexOf(parameterName);
      if (index < 0)
        throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'.");
      return index;
    }

    private static string BareName(string name)
    {
      return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '$') ? name.Substring(1) : name;
    }
  }
}
