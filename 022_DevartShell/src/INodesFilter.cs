/*
 * Matches nodes passed as object; filters are comparable through IEquatable.
 */
using System;

namespace Devart.Shell
{
    public interface INodesFilter :IEquatable<INodesFilter>
    {
        bool Match(Object node);
    }
}
