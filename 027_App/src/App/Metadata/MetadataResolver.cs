using System;

namespace App.Metadata
{
  /// <summary>
  /// Resolves a type by its metadata token in this program's module.
  /// </summary>
  internal static class MetadataResolver
  {
    internal static RuntimeTypeHandle ResolveTypeHandle(int token)
    {
      return typeof(MetadataResolver).Module.ResolveType(token).TypeHandle;
    }
  }
}
