using System;
using System.ComponentModel;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// Progress of the object describer (parts 006, 020): the position (0 to 100) in the current batch, the owner, object,
  /// group and sub-group being read, and which objects of the batch.
  /// </summary>
  public class DescribeProgressEventArgs : EventArgs
  {
    public DescribeProgressEventArgs(int position, string ownerName, string objectName, string groupName, string subGroupName, int indexFrom, int indexTo)
    {
      Position = position;
      OwnerName = ownerName;
      ObjectName = objectName;
      GroupName = groupName;
      SubGroupName = subGroupName;
      IndexFrom = indexFrom;
      IndexTo = indexTo;
    }

    public int Position { get; }

    public string OwnerName { get; }

    public string ObjectName { get; }

    public string GroupName { get; }

    public string SubGroupName { get; }

    public int IndexFrom { get; }

    public int IndexTo { get; }
  }

  /// <summary>
  /// The describer is about to read a group of objects ("Table", "Column", "IndexConstraint" ...; parts 005-007): a
  /// handler cancels it. PreviousInvalidGroupName names the group before it that was cancelled, if any.
  /// </summary>
  public class GroupDescribingEventArgs : CancelEventArgs
  {
    public GroupDescribingEventArgs(string groupName, string previousInvalidGroupName = null)
    {
      GroupName = groupName;
      PreviousInvalidGroupName = previousInvalidGroupName;
    }

    public string GroupName { get; }

    public string PreviousInvalidGroupName { get; }
  }

  /// <summary>The describer is about to read an object (part 006): a handler cancels it.</summary>
  public class ObjectDescribingEventArgs : CancelEventArgs
  {
    public ObjectDescribingEventArgs(IDbObject dbObject)
    {
      DbObject = dbObject;
    }

    public IDbObject DbObject { get; }
  }
}
