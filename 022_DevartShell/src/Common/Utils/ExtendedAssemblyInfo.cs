using System.Reflection;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// Information about an assembly, as returned by <see cref="AssemblyUtils.GetInfo"/>.
  /// </summary>
  public class ExtendedAssemblyInfo
  {
    private readonly Assembly assembly;

    public ExtendedAssemblyInfo(Assembly assembly)
    {
      this.assembly = assembly;
    }

    public Assembly Assembly
    {
      get { return this.assembly; }
    }
  }
}
