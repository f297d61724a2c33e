/*
 * Supplies the debugger's keyboard shortcut schemes. Each of the five classes carries a
 * ShortcutSchemeAddon attribute with a scheme name and the Debugger feature. Each returns a stream
 * for an XML resource from its own assembly.
 */
using System.IO;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Debugger.Internal
{
    /// <summary>
    /// The attribute's scheme name and the resource file name match in every class, for example
    /// MSSMS and MSSMS.xml. A new scheme needs both the attribute and a matching resource in this
    /// assembly.
    /// </summary>
    [ShortcutSchemeAddon("Default", Feature = "Debugger")]
    internal class DefaultShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            // GetType() gives the runtime type, so the resource is looked up in the assembly that
            // declares the actual class.
            return AssemblyUtils.FindResource(GetType().Assembly, "Default.xml");
        }
    }

    [ShortcutSchemeAddon("MSSMS", Feature = "Debugger")]
    internal class MssmsShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            return AssemblyUtils.FindResource(GetType().Assembly, "MSSMS.xml");
        }
    }

    [ShortcutSchemeAddon("BDS", Feature = "Debugger")]
    internal class BdsShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            return AssemblyUtils.FindResource(GetType().Assembly, "BDS.xml");
        }
    }

    [ShortcutSchemeAddon("OracleSqlDeveloper", Feature = "Debugger")]
    internal class OracleSqlDeveloperShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            return AssemblyUtils.FindResource(GetType().Assembly, "OracleSqlDeveloper.xml");
        }
    }

    [ShortcutSchemeAddon("VC6", Feature = "Debugger")]
    internal class Vc6ShortcutScheme : IShortcutSchemeComponent
    {
        public Stream GetScheme()
        {
            return AssemblyUtils.FindResource(GetType().Assembly, "VC6.xml");
        }
    }
}
