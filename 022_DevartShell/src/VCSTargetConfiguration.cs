/*
 * Plain data holder naming a target and its configuration, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace Devart.Shell
{
  [ComVisible(false)]
  public class VCSTargetConfiguration
  {
    public string Name { get; set; }
    public string Target { get; set; }
    public string Configuration { get; set; }
  }
}
