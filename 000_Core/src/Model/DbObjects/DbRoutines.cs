using System.Collections;
using System.Data;
using System.Linq;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>A view: an object whose script is its definition (the script generator refreshes one by name).</summary>
  public interface IDbView : IDbObject
  {
  }

  /// <summary>
  /// A routine that is called with parameters: a stored procedure or a function. Its parameters are the model's
  /// (DbParameter, as IDataParameter) with the values last given to them (the debugger copies them to and from its
  /// command).
  /// </summary>
  public abstract class DbStoredProcedure : DbObject
  {
    protected DbStoredProcedure(string objectType, string name, string owner, string schemaName)
      : base(objectType, name, owner, schemaName)
    {
    }

    /// <summary>The parameters in their order, once described.</summary>
    public IDataParameterCollection Parameters { get; set; } = new DbParameterList();
  }

  /// <summary>A routine's parameters, found by name.</summary>
  public class DbParameterList : ArrayList, IDataParameterCollection
  {
    public object this[string parameterName]
    {
      get { return this[IndexOf(parameterName)]; }
      set { this[IndexOf(parameterName)] = value; }
    }

    public bool Contains(string parameterName) => IndexOf(parameterName) >= 0;

    public int IndexOf(string parameterName)
    {
      for (int i = 0; i < Count; i++)
        if (((IDataParameter)this[i]).ParameterName == parameterName)
          return i;
      return -1;
    }

    public void RemoveAt(string parameterName) => RemoveAt(IndexOf(parameterName));
  }
}
