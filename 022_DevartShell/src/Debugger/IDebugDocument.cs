/*
 * Document with flags for launching debugging, and a hook that receives an executed batch's
 * command, affected-record count and new result set reader.
 */
using System.Data;

namespace Devart.Shell.Debugger;

public interface IDebugDocument : IDocument
{
    bool CanLaunchDebug { get; }

    bool Debuggable { get; }

    void ProcessBatchExecutionResults(IDbCommand command, int recordsAffected, IDataReader newResultSet);
}
