using System;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>Members of the object describer (it loads the details of database objects) that the data export (005) calls.</summary>
  public partial interface IDbObjectDescriber
  {
    /// <summary>Whether objects described before are read again.</summary>
    bool ForceRefresh { get; set; }

    /// <summary>Whether the described objects are kept in the describer's cache.</summary>
    bool CacheObjects { get; set; }

    /// <summary>The kind of the objects described (a table, a view ...).</summary>
    string GroupName { get; set; }

    string DatabaseName { get; set; }

    IDataConnectionSupport ConnectionSupport { get; set; }

    /// <summary>The objects to describe.</summary>
    IDbObject[] Criteria { get; set; }

    /// <summary>Raised before each group of details (columns, indexes ...) is read; cancelling it skips the group.</summary>
    event EventHandler<GroupDescribingEventArgs> GroupDescribing;

    /// <summary>Raised for an object that can't be described; describing goes on.</summary>
    event EventHandler<DbObjectErrorEventArgs> Error;

    /// <summary>Raised when describing fails as a whole.</summary>
    event EventHandler<AsyncExceptionEventArgs> Failed;

    /// <summary>Describes the objects.</summary>
    void Invoke();

    void Cancel();

    /// <summary>Whether describing ran to its end.</summary>
    bool HasCompleted { get; }

    /// <summary>The objects with their details.</summary>
    IEnumerable<IDbObject> DescribedObjects { get; }
  }

  /// <summary>A group of an object's details about to be read; Cancel skips it.</summary>
  public class GroupDescribingEventArgs : CancelEventArgs
  {
    public GroupDescribingEventArgs(string groupName)
    {
      GroupName = groupName;
    }

    public string GroupName { get; }
  }
}
