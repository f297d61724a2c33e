using System.IO;

namespace BackupFileAccess
{
    /// <summary>
    /// A stream that reads through another one; MtfStructureException names the file of the stream it holds.
    /// </summary>
    internal abstract class StreamHolder : Stream
    {
        public abstract Stream GetBaseStream();
    }
}
