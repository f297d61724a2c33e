/*
 * Exceptions that carry the process exit code to report when command-line handling fails. The
 * usage variant always reports CommandLineExitCodes.UsageError (10).
 */
using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace Devart.Shell {
  public class CommandLineException : Exception {
    public CommandLineException(int exitCode) {
      this.ExitCode = exitCode;
    }

    public CommandLineException(int exitCode, String message)
      : base(message) {
      this.ExitCode = exitCode;
    }

    public CommandLineException(int exitCode, String message, Exception innerException)
      : base(message, innerException) {
      this.ExitCode = exitCode;
    }

    protected CommandLineException(int exitCode, SerializationInfo info, StreamingContext context)
      : base(info, context) {
      this.ExitCode = exitCode;
    }

    /// <summary>
    /// Set by each constructor and fixed afterwards by the private setter.
    /// </summary>
    public int ExitCode { get; private set; }
  }

  [Serializable]
  public class CommandLineUsageException : CommandLineException {
    public CommandLineUsageException()
      : base(CommandLineExitCodes.UsageError) {
    }

    public CommandLineUsageException(String message)
      : base(CommandLineExitCodes.UsageError, message) {
    }

    public CommandLineUsageException(String message, Exception innerException)
      : base(CommandLineExitCodes.UsageError, message, innerException) {
    }

    /// <summary>
    /// Deserialization does not restore an exit code from the data; it is always reset to
    /// UsageError.
    /// </summary>
    private CommandLineUsageException(SerializationInfo info, StreamingContext context)
      : base(CommandLineExitCodes.UsageError, info, context) {
    }
  }
}
