/*
 * Wraps a NavigationResult so it can be passed to event handlers; the result is set once and
 * exposed read-only.
 */
using System;


namespace Devart.Shell
{
  public class NavigationResultEventArgs : EventArgs
  {
    private NavigationResult result;

    public NavigationResultEventArgs(NavigationResult result)
    {
      this.result = result;
    }
    
    public NavigationResult Result
    {
      get { return this.result; }
    }
  }
}
