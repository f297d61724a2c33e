/*
 * Empty event type carrying a sender and plain EventArgs, so subscribers receive nothing beyond
 * the sender.
 */
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  internal class ExecutionHistoryDeleted : CompositePresentationEventWithSender<EventArgs>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExecutionHistoryDeleted() : base() { }
  }
}
