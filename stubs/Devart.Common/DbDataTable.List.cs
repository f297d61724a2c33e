// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the list a provider's data
// table gives its grid, written from the data editor, which reads a row past those read to have the provider
// fetch up to it: such a read fetches the rows up to it, and past the end of the result gives no row (null).
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace Devart.Common
{
  public partial class DbDataTable : IListSource
  {
    private DataView listView;

    IList IListSource.GetList() => listView ?? (listView = new FetchingView(this));

    /// <summary>Reads the result's rows until the table holds the given count of them (a provider's table does).</summary>
    protected virtual void FetchTo(int rowCount)
    {
    }

    private sealed class FetchingView : DataView, IList
    {
      private readonly DbDataTable table;

      public FetchingView(DbDataTable table) : base(table) { this.table = table; }

      object IList.this[int index]
      {
        get
        {
          if (index >= Count)
            table.FetchTo(index + 1);
          return index < Count ? this[index] : null;
        }
        set => throw new NotSupportedException();
      }
    }
  }
}
