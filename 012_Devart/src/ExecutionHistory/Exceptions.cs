/*
 * Defines the exception hierarchy for execution history. Every type here derives from
 * ExecutionHistoryException, which ExecutionHistoryErrorHandler reports as a message exception and
 * shows.
 */
namespace ExecutionHistory
{
    internal class ExecutionHistoryException : System.Exception
    {
        public ExecutionHistoryException(string message, System.Exception innerException) :
            base(message, innerException)
        {
        }

        public ExecutionHistoryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Copies the wrapped exception's message and keeps it as the inner exception; a null
        /// argument throws NullReferenceException while the message is read.
        /// </summary>
        public ExecutionHistoryException(System.Exception exception)
            : base(exception.Message, exception)
        {
        }
    }

    internal class ExecutionHistoryFaultException : ExecutionHistoryException
    {
        public ExecutionHistoryFaultException(System.Exception exception)
            : base(exception)
        {
        }
    }

    internal class ExecutionHistoryMessageException : ExecutionHistoryException
    {
        public ExecutionHistoryMessageException(string message, System.Exception innerException) :
            base(message, innerException)
        {
        }

        public ExecutionHistoryMessageException(string message)
            : base(message)
        {
        }
    }
}
