/*
 * Serves sequential byte reads from a Stream through one in-memory window of up to 8 MiB. The
 * window is refilled only when the requested position falls before it or fewer than chunkSize
 * bytes remain in it. MoveTo decides on refills, and ReadBytes copies from the window and then
 * calls MoveTo to advance, so every read leaves the window ready for the next one.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Buffering {
    class WindowedReader {
        readonly Stream stream;

        readonly byte[] buffer;
        readonly int chunkSize;
        long bufferStart;
        long position;
        int bufferLength;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public WindowedReader(Stream stream, int chunkSize) {
            this.stream = stream;
            this.chunkSize = chunkSize;
            buffer = new byte[Math.Min(stream.Length, 8 * 1024 * 1024)];
            // -1 forces the first MoveTo, made from the constructor, to load the window.
            bufferStart = -1;
            MoveTo(0);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public long GetLength() {
            return stream.Length;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public long CurrentPosition() {
            return position;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void MoveTo(long target) {
            long offset = target - bufferStart;
            // Example: the window starts at 0 and holds 8,388,608 bytes, with chunkSize 4096;
            // target 8,388,508 leaves 100 bytes, so the window is reloaded starting at the target.
            if (bufferStart < 0 || offset < 0 || bufferLength - offset < chunkSize) {
                bufferStart = stream.Seek(target, SeekOrigin.Begin);
                bufferLength = stream.Read(buffer, 0, buffer.Length);
            }
            position = target;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int ReadBytes(byte[] destination, int destinationOffset, int count) {
            var offset = (int)(position - bufferStart);

            // Copies no more than what is left in the window, so the caller may get fewer bytes
            // than count.
            var copied = Math.Min(count, bufferLength - offset);
            Buffer.BlockCopy(buffer, offset, destination, destinationOffset, copied);
            MoveTo(CurrentPosition() + copied);

            return copied;
        }
    }
}
