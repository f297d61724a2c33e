/*
 * Adds the execution history shortcuts to the Default scheme by returning the Default.xml resource
 * found in the assembly that contains this class.
 */
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using System.IO;

namespace Devart.SytaTor.ExecutionHistory
{
  [ShortcutSchemeAddon("Default", Feature = "ExecutionHistory")]
  internal class Shortcuts : IShortcutSchemeComponent
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Stream GetScheme()
    {
      return AssemblyUtils.FindResource(GetType().Assembly, "Default.xml");
    }
  }

}
