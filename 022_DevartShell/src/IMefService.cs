using System.Collections.Generic;

namespace Devart.Shell
{
    /// <summary>
    /// Lists the exports registered under contract T.
    /// </summary>
    public interface IMefService : IService
    {
        IEnumerable<IExportDefinition> GetExports<T>();
    }
}
