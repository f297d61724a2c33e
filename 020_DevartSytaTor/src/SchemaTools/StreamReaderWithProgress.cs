using System;
using System.IO;
using System.Text;

namespace Devart.SytaTor.SchemaTools
{
  /// <summary>
  /// A reader of a script that Execute Script can close from another thread when the run fails or is cancelled
  /// (Restore's ForceClose): every read after that throws the reason it was closed with.
  /// </summary>
  public class StreamReaderWithProgress : StreamReader
  {
    private volatile Exception closeReason;

    public StreamReaderWithProgress(Stream stream, Encoding encoding)
      : base(stream, encoding)
    {
    }

    public void ForceClose(Exception reason)
    {
      closeReason = reason;
    }

    public override int Peek()
    {
      ThrowIfClosed();
      return base.Peek();
    }

    public override int Read()
    {
      ThrowIfClosed();
      return base.Read();
    }

    public override int Read(char[] buffer, int index, int count)
    {
      ThrowIfClosed();
      return base.Read(buffer, index, count);
    }

    private void ThrowIfClosed()
    {
      if (closeReason != null)
        throw closeReason;
    }
  }
}
