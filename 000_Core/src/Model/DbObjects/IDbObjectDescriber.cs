using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// Reads objects' definitions from a connection: the groups (object types) of a database whose
  /// names meet the criteria, or one object, with events before each group and object, progress and errors.
  /// </summary>
  public partial interface IDbObjectDescriber
  {
    IDataConnectionSupport ConnectionSupport { get; set; }

    IDbCommandExtension Command { get; set; }

    string DatabaseName { get; set; }

    string GroupName { get; set; }

    object[] Criteria { get; set; }

    bool CriteraContainsAllDatabaseObjects { get; set; }

    bool CacheObjects { get; set; }

    TextCache TextCache { get; set; }

    IList<IDbObject> DescribedObjects { get; }

    event EventHandler<ObjectDescribingEventArgs> ObjectDescribing;

    event EventHandler<GroupDescribingEventArgs> GroupDescribing;

    event EventHandler<DescribeProgressEventArgs> Progress;

    event EventHandler<DbObjectErrorEventArgs> Error;
  }

  /// <summary>An object whose groups the describer reads (a database, a connection).</summary>
  public interface IDbObjectDescriberHost
  {
    string[] GetSchemaInfoGroups(IOptionGroup options);
  }
}
