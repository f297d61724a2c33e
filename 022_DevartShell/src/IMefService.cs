using System.Collections.Generic;

namespace Devart.Shell
{
    /// <summary>
    /// Lists the exports registered under contract T.
    /// </summary>
    // Services are keyed by their interface GUID; Mono gives interfaces without [Guid] an empty one.
    [System.Runtime.InteropServices.Guid("9EB567B1-7C8D-41A9-BBA4-9BB70A8849B8")]
    public interface IMefService : IService
    {
        IEnumerable<IExportDefinition> GetExports<T>();
    }
}
