// Stand-in for the host (SSMS): the node factory of the host's object explorer, which a connection that the explorer
// shows gives the program (IDataConnectionSupport.DbObjectNodeFactory; the summary window shows an object or a folder
// of objects with its image). Written from the callers in the parts.
using System;
using System.Collections.Generic;
using Devart.Shell;

namespace Ssms
{
  /// <summary>
  /// Gives each object type ("Table", "ColumnFolder" ...) the index of its image in the explorer's image list: here the
  /// types are numbered in the order they are first asked for, from <see cref="FirstImageIndex"/>. The explorer's
  /// nodes are the host's tree, which is not stood in.
  /// </summary>
  public class ExplorerNodeFactory : INodeFactory
  {
    public const int FirstImageIndex = 2000;

    private readonly Dictionary<string, int> imageIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

    public int GetNodeImageIndex(string objectType)
    {
      lock (imageIndexes)
      {
        int index;
        if (!imageIndexes.TryGetValue(objectType, out index))
          imageIndexes.Add(objectType, index = FirstImageIndex + imageIndexes.Count);
        return index;
      }
    }

    public INode CreateNode(object instance)
    {
      throw new NotSupportedException("The host's explorer tree is not stood in.");
    }
  }
}
