using Devart.Shell;

namespace Devart.SytaTor
{
  public partial interface IDbObject : Devart.SytaTor.DbObjects.IDependencySortProvider
  {
    /// <summary>The server's id of the object (the SQL Server dependency sorter of 007 orders by it).</summary>
    long ObjectId { get; }

    /// <summary>The CREATE script of the object under the script options (null: the defaults).</summary>
    string GetDdlText(IOptionGroup options);

    /// <summary>The DROP script of the object under the script options (null: the defaults).</summary>
    string GetDropText(IOptionGroup options);

    /// <summary>The script that turns <paramref name="existing"/> into this object (null: the object as it stands).</summary>
    string GetAlterText(IDbObject existing, IOptionGroup options);
  }
}
