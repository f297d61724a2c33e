/*
 * Describes one executed query: when it ran, how long it took, its status, where it ran and a
 * preview. Of its members, only QueryLength can be set.
 */
using System;

namespace Devart.SytaTor.Interfaces.ExecutionHistory
{
    public interface IExecutedQueryInfo : IEquatable<IExecutedQueryInfo>
    {
        DateTime ExecutedOn { get; }

        string PreviewText { get; }

        TimeSpan Duration { get; }

        long QueryLength { get; set; }

        ExecutionStatus ExecutionStatus { get; }

        string File { get; }

        string Server { get; }

        string Database { get; }

        string User { get; }

        Guid Provider { get; }

        string ConnectionString { get; }
    }
}
