/*
 * Operations an HTTP handler may be asked for; GetLatestVersion is marked Obsolete in favour of
 * GetLatestVersionExtra.
 */
using System;

namespace Devart.Shell.Common.HttpHandler;

public enum HttpOperation
{
    /// <summary>
    /// Deprecated. Use GetLatestVersionExtra operation instead.
    /// </summary>
    [Obsolete("Use the GetLatestVersionExtra operation instead of this one.")]
    GetLatestVersion, 
    GetFile, 
    GetFileInfo,
    GetRestrictedFile,
    GetRestrictedFileInfo,
    GetLatestVersionExtra
}
