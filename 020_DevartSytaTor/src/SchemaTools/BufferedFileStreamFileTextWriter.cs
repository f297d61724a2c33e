/*
 * Adapts a TextWriter to IBufferedFileStreamWriter: Write forwards the character range unchanged,
 * and EndWriting does nothing, leaving closing to the owner.
 */
using System.IO;

namespace Devart.SytaTor.SchemaTools
{
    internal class BufferedFileStreamFileTextWriter : IBufferedFileStreamWriter
    {
        public TextWriter TextWriter { get; set; }

        public void Write(char[] sourceBuffer, int sourceIndex, int length)
        {
            TextWriter.Write(sourceBuffer, sourceIndex, length);
        }

        public void EndWriting() { }
    }
}
