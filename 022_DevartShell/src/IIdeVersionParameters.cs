/*
 * Reports the IDE version, formats any version for display per IdeType, and gives a legacy int.
 */
using System;

namespace Devart.Shell
{
    public interface IIdeVersionParameters
    {
        Version IdeVersion { get; }
        string GetDisplayVersion(Version version, IdeType ideType);
        int GetLegacyVersion();
    }
}
