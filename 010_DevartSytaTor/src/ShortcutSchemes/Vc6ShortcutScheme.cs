/*
 * Exposes a shortcut scheme, tagged for the debugger feature, as an XML resource.
 */
using System.IO;
using Devart.Shell;

namespace ShortcutSchemes
{
    [ShortcutSchemeAddon("VC6", Feature="Debugger")]
    class Vc6ShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            // Searches this type's own assembly, so the resource ships alongside the scheme.
            return Devart.Shell.Common.Utils.AssemblyUtils.FindResource(this.GetType().Assembly, "VC6.xml");
        }
    }
}
