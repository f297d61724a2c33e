/*
 * Declares three event types on the shell's CompositePresentationEventWithSender: one that carries
 * pairs of query info and text, one that carries arrays of query info, and one that carries a
 * plain EventArgs notification.
 */
namespace ExecutionHistory
{
    internal class ExecutedQueryTextsEvent :
        Devart.Shell.CompositePresentationEventWithSender<
            System.Collections.Generic.KeyValuePair<Devart.SytaTor.Interfaces.ExecutionHistory.IExecutedQueryInfo, string>[]>
    {
    }

    internal class ExecutedQueriesEvent :
        Devart.Shell.CompositePresentationEventWithSender<Devart.SytaTor.Interfaces.ExecutionHistory.IExecutedQueryInfo[]>
    {
    }

    internal class ExecutionHistoryNotifyEvent :
        Devart.Shell.CompositePresentationEventWithSender<System.EventArgs>
    {
    }
}
