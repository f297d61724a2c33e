// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the base of the
// providers' data readers, written from its callers: 011 buffers a result set in a class derived from it and
// casts the SQL Server provider's reader to it; the readers of stubs/Devart.Data.* derive from it too.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  public abstract class DbDataReaderBase : DbDataReader
  {
    protected DbDataReaderBase(CommandBehavior behavior)
    {
      Behavior = behavior;
    }

    protected CommandBehavior Behavior { get; }

    /// <summary>True once Read has gone past the last row of the current result.</summary>
    public abstract bool EndOfData { get; }

    /// <summary>True while the reader stands on a row whose values may be read.</summary>
    protected abstract bool IsValidRow { get; }

    public override bool HasRows
    {
      get { return !EndOfData; }
    }

    public override IEnumerator GetEnumerator()
    {
      return new DbEnumerator(this, (Behavior & CommandBehavior.CloseConnection) != 0);
    }
  }
}
