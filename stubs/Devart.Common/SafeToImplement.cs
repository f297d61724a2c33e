// Stand-in for Devart.Common (not served): the marker attribute of Devart.Security that the shell
// controls (024) put on a class. It marks a type as safe to implement and does nothing else.
using System;

namespace Devart.Security
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
  public sealed class SafeToImplementAttribute : Attribute
  {
  }
}
