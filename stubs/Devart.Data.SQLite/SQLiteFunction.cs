// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): user-defined scalar functions and
// collations, written from the classes in 025 that derive from them. SQLiteConnection.RegisterFunction hands
// each on to Microsoft.Data.Sqlite's CreateFunction or CreateCollation, which calls Execute or Compare with the
// connection the function was registered on.
using System;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public abstract class SQLiteFunction : IDisposable
  {
    private bool disposed;

    protected SQLiteFunction(string name)
    {
      Name = name;
    }

    public string Name { get; }

    internal abstract void Register(SQLiteConnection connection, SqliteConnection inner);

    public void Dispose()
    {
      // A second call does nothing.
      if (disposed)
        return;
      disposed = true;
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }

  /// <summary>A scalar function taking its arguments as an array; an argument count of -1 takes any number.</summary>
  public abstract class SQLiteScalarFunction : SQLiteFunction
  {
    protected SQLiteScalarFunction(string name, int argumentCount)
      : base(name)
    {
      ArgumentCount = argumentCount;
    }

    public int ArgumentCount { get; }

    protected abstract object Execute(object[] args, SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      switch (ArgumentCount)
      {
        case 0:
          inner.CreateFunction<object>(Name, () => Execute(new object[0], connection));
          break;
        case 1:
          inner.CreateFunction<object, object>(Name, a => Execute(new[] { a }, connection));
          break;
        case 2:
          inner.CreateFunction<object, object, object>(Name, (a, b) => Execute(new[] { a, b }, connection));
          break;
        case 3:
          inner.CreateFunction<object, object, object, object>(Name, (a, b, c) => Execute(new[] { a, b, c }, connection));
          break;
        default:
          inner.CreateFunction<object>(Name, args => Execute(args, connection));
          break;
      }
    }
  }

  public abstract class SQLiteScalarFunction<TResult> : SQLiteFunction
  {
    protected SQLiteScalarFunction(string name)
      : base(name)
    {
    }

    protected abstract TResult Execute(SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      inner.CreateFunction(Name, () => Execute(connection));
    }
  }

  public abstract class SQLiteScalarFunction<T1, TResult> : SQLiteFunction
  {
    protected SQLiteScalarFunction(string name)
      : base(name)
    {
    }

    protected abstract TResult Execute(T1 arg1, SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      inner.CreateFunction<T1, TResult>(Name, a => Execute(a, connection));
    }
  }

  public abstract class SQLiteScalarFunction<T1, T2, TResult> : SQLiteFunction
  {
    protected SQLiteScalarFunction(string name)
      : base(name)
    {
    }

    protected abstract TResult Execute(T1 arg1, T2 arg2, SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      inner.CreateFunction<T1, T2, TResult>(Name, (a, b) => Execute(a, b, connection));
    }
  }

  public abstract class SQLiteScalarFunction<T1, T2, T3, TResult> : SQLiteFunction
  {
    protected SQLiteScalarFunction(string name)
      : base(name)
    {
    }

    protected abstract TResult Execute(T1 arg1, T2 arg2, T3 arg3, SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      inner.CreateFunction<T1, T2, T3, TResult>(Name, (a, b, c) => Execute(a, b, c, connection));
    }
  }

  /// <summary>A collation: SQLite orders and compares text under its name with Compare.</summary>
  public abstract class SQLiteCollationFunction : SQLiteFunction
  {
    protected SQLiteCollationFunction(string name)
      : base(name)
    {
    }

    protected abstract int Compare(string x, string y, SQLiteConnection connection);

    internal override void Register(SQLiteConnection connection, SqliteConnection inner)
    {
      inner.CreateCollation(Name, (x, y) => Compare(x, y, connection));
    }
  }
}
