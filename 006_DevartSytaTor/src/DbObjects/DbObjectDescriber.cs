using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// Describes objects (reads their definitions) as an asynchronous operation: one object (DescribeSingleObject), or the
  /// objects of Criteria when the operation runs. Each object is announced (ObjectDescribing, which a handler cancels),
  /// then each of its groups (GroupDescribing: a table's Column, Constraint, Index and Trigger); the object reads
  /// the groups that no handler cancelled. An object built in the model holds its definition already.
  /// </summary>
  public class DbObjectDescriber : AsyncOperation, IDbObjectDescriber
  {
    private static readonly string[] tableGroups = { "Column", "Constraint", "Index", "Trigger" };

    private readonly List<IDbObject> describedObjects = new List<IDbObject>();

    public DbObjectDescriber()
      : base(null)
    {
      name = "DbObjectDescriber";
    }

    public IDataConnectionSupport ConnectionSupport { get; set; }

    public IDbCommandExtension Command { get; set; }

    public string DatabaseName { get; set; }

    public string GroupName { get; set; }

    public object[] Criteria { get; set; }

    public string SchemaCriteria { get; set; }

    public bool CriteraContainsAllDatabaseObjects { get; set; }

    public bool CacheObjects { get; set; }

    public TextCache TextCache { get; set; }

    public bool ForceRefresh { get; set; }

    public IOptionGroup Options { get; set; }

    public IList<IDbObject> DescribedObjects => describedObjects;

    public event EventHandler<ObjectDescribingEventArgs> ObjectDescribing;

    public event EventHandler<GroupDescribingEventArgs> GroupDescribing;

    public event EventHandler<DescribeProgressEventArgs> Progress;

#pragma warning disable CS0067 // the objects of the model report no errors of their own
    public event EventHandler<DbObjectErrorEventArgs> Error;
#pragma warning restore CS0067

    public void DescribeSingleObject(IDbObject dbObject)
    {
      var describing = new ObjectDescribingEventArgs(dbObject);
      ObjectDescribing?.Invoke(this, describing);
      if (describing.Cancel)
        return;

      if (dbObject is IDbTable)
      {
        var groups = new List<string>();
        foreach (string group in tableGroups)
        {
          var groupDescribing = new GroupDescribingEventArgs(group);
          GroupDescribing?.Invoke(this, groupDescribing);
          if (!groupDescribing.Cancel)
            groups.Add(group);
        }
        dbObject.PartialDescribe(ForceRefresh, groups.ToArray());
      }
      else
        dbObject.Describe(ForceRefresh, this);
      if (CacheObjects && !describedObjects.Contains(dbObject))
        describedObjects.Add(dbObject);
    }

    protected override void DoWork()
    {
      if (Criteria == null)
        return;
      for (int i = 0; i < Criteria.Length && !CancelRequested; i++)
      {
        var dbObject = Criteria[i] as IDbObject;
        if (dbObject == null)
          continue;
        Progress?.Invoke(this, new DescribeProgressEventArgs(100 * i / Criteria.Length, dbObject.Owner, dbObject.Name, GroupName, null, i, i));
        DescribeSingleObject(dbObject);
      }
    }
  }
}
