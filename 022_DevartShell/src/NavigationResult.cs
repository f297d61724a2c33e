/*
 * Outcome of a navigation: a status plus an optional message, which stays null when the
 * one-argument constructor is used.
 */
namespace Devart.Shell
{
  public class NavigationResult
  {
    public NavigationResult(NavigationStatus status)
      : this(status, null)
    {
    }

    public NavigationResult(NavigationStatus status, string message)
    {
      Status = status;
      Message = message;
    }
    
    public NavigationStatus Status { get; private set; }
    
    public string Message { get; private set; }
  }
}
