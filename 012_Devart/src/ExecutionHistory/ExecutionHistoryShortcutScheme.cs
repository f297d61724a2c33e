/*
 * Provides the feature's shortcut bindings for the "Default" scheme from an embedded resource.
 */
using System.IO;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace ExecutionHistory
{
    [ShortcutSchemeAddon("Default", Feature = "ExecutionHistory")]
    internal class ExecutionHistoryShortcutScheme : IShortcutSchemeComponent
    {
        #region IShortcutSchemeComponent Members

        public Stream GetScheme()
        {
            // Searches this class's own assembly for the "Default.xml" resource.
            return AssemblyUtils.FindResource(GetType().Assembly, "Default.xml");
        }

        #endregion
    }
}
