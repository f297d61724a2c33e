using System;

namespace Devart.Shell
{
  /// <summary>
  /// Reference to a delegate that may be held weakly; Target is null once the delegate's target is collected.
  /// </summary>
  public interface IDelegateReference
  {
    Delegate Target { get; }
  }
}
