using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.Compare
{
  public partial interface IComparisonService
  {
    /// <summary>The comparison engine's own container (its options, ISchemaComparisonOptions, come from it).</summary>
    IIocContainer Container { get; }

    /// <summary>
    /// The script that turns <paramref name="target"/> into <paramref name="source"/>: a null target gives the source's
    /// creation, a null source the target's drop. Objects the engine doesn't compare throw NotSupportedException.
    /// </summary>
    string GetAlterScript(IDbObject source, IDbObject target, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies);

    /// <summary>The same for pairs of objects, source and target at the same position, in one script.</summary>
    string GetAlterScript(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies);
  }
}
