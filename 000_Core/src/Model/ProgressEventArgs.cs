using System;

namespace Devart.SytaTor
{
  /// <summary>Progress of a long task (parts 016, 020): the position reached, in percent or the task's own unit.</summary>
  public partial class ProgressEventArgs : EventArgs
  {
    public ProgressEventArgs(long progress)
    {
      Progress = progress;
    }

    public long Progress { get; }
  }
}
