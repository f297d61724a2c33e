using System.Threading.Tasks;
using Devart.Shell;

namespace Devart.SytaTor.ExecutionHistory
{
  internal static class TaskUtils
  {
    /// <summary>
    /// Hands the failure of a background task to the shell's error handling, as from sender.
    /// </summary>
    public static void HandleException(Task task, object sender)
    {
      if (task.Exception != null)
        ServiceManager.HandleExceptionThreadSafe(sender, task.Exception.GetBaseException());
    }
  }
}
