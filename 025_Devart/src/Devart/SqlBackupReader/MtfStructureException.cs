using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

using BackupFileAccess;

namespace Devart.SqlBackupReader
{
  /// <summary>
  /// Exception thrown when trying to read corrupted or incomplete backup files.
  /// </summary>
  public class MtfStructureException : Exception
  {
    /// <summary>
    /// Name of the file that caused the exception.
    /// </summary>
    public readonly string FileName;

    /// <summary>
    /// Initializes a new instance of the MtfStructureException class with a specified source stream.
    /// </summary>
    /// <param name="stream">Source stream of a backup file.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
      Justification = "Argument is not in documentation")]
    public MtfStructureException(Stream stream)
      : this(stream, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the MtfStructureException class with a specified 
    /// error message and source stream.
    /// </summary>
    /// <param name="stream">Source stream of a backup file.</param>
    /// <param name="message">Exception error message.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
      Justification = "Argument is not in documentation")]
    public MtfStructureException(Stream stream, string message)
      : this(stream, message, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the MtfStructureException class with a specified 
    /// error message and a reference to the inner exception.
    /// </summary>
    /// <param name="stream">Source stream of a backup file.</param>
    /// <param name="message">Exception error message.</param>
    /// <param name="innerException">Reference to the inner exception.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
      Justification = "Argument is not in documentation")]
    public MtfStructureException(Stream stream, string message, Exception innerException)
      : base(string.Format(CultureInfo.InvariantCulture, "Cannot read backup file '{0}'{1}", GetStreamName(stream),
        string.IsNullOrEmpty(message) ? "" : "\r\n" + message),
        innerException)
    {
      // The same name is shown in the message, so a handler can tell which file failed without
      // parsing the message text.
      FileName = GetStreamName(stream);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string GetStreamName(Stream st)
    {
      // A BackupFileStream wraps another stream, so it is unwrapped first to reach the underlying
      // file.
      BackupFileStream backupStream = st as BackupFileStream;
      if (backupStream != null)
        st = backupStream.GetInnerStream();
      FileStream fst = st as FileStream;
      if (fst == null)
      {
        // A StreamHolder is checked only when the stream is not itself a FileStream, and its base
        // stream must be a FileStream to yield a name.
        StreamHolder holder = st as StreamHolder;
        if (holder != null)
        {
          fst = holder.GetBaseStream() as FileStream;
        }
      }
      if (fst != null)
      {
        return fst.Name;
      }
      // Streams with no file behind them, such as memory streams, give an empty name, so the
      // message reads "Cannot read backup file ''".
      return "";
    }
  }
}
