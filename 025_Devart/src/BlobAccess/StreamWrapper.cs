/*
 * Exposes a BinaryValues.BinaryValue as a read-only, seekable Stream, so code that expects a
 * Stream (such as the XML readers in SqlXmlWrapper) can pull bytes from it. The length is fixed
 * once at construction. Each Read asks the blob for bytes starting at the current position and
 * advances that position by the count returned. The property getters, Seek and Read first check
 * that the blob reference is still set, and Dispose clears it, so any later use of them raises an
 * IOException.
 */
using System;
using System.IO;

using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

namespace BlobAccess {
    class StreamWrapper : Stream {
        /// <summary>
        /// Cached total byte count; Length and Seek from End both use this value rather than asking
        /// the blob again.
        /// </summary>
        readonly long length;
        /// <summary>
        /// Null after Dispose, and EnsureOpen treats null as closed.
        /// </summary>
        BinaryValues.BinaryValue blob;
        long position;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public StreamWrapper(BinaryValues.BinaryValue blob) {
            if (blob == null)
                throw new ArgumentNullException("blob");
            this.blob = blob;
            // GetBytes with a null buffer and zero count is called only for its return value,
            // which this class takes as the blob's total length.
            length = blob.GetBytes(0, null, 0, 0);
        }

        public override bool CanRead {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                EnsureOpen();
                return true;
            }
        }

        public override bool CanSeek {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                EnsureOpen();
                return true;
            }
        }

        public override bool CanWrite {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                EnsureOpen();
                return false;
            }
        }

        public override long Length {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                EnsureOpen();
                return length;
            }
        }

        public override long Position {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                EnsureOpen();
                return position;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set {
                EnsureOpen();
                
                // Negative positions are rejected, but positions past length are accepted; Read
                // then passes such a position straight to GetBytes.
                if (value < 0)
                    throw new IOException();

                position = value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override long Seek(long offset, SeekOrigin origin) {
            EnsureOpen();

            // Example: with length 100, origin End and offset -10 give target 90; origin Current
            // with Position 20 and offset 5 gives 25. The assignment goes through the Position
            // setter, so a negative target throws.
            var target = origin == SeekOrigin.Current ?
                Position + offset :
                origin == SeekOrigin.End ?
                length + offset :
                offset;
            Position = target;
            return Position;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override int Read(byte[] buffer, int offset, int count) {
            EnsureOpen();

            // Position advances by what GetBytes reports, so a short read leaves it at the next
            // unread byte.
            var read = blob.GetBytes(position, buffer, offset, count);
            position += read;
            return (int)read;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void Write(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void SetLength(long value) {
            throw new NotSupportedException();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void Flush() {
            throw new NotSupportedException();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            // Clearing the reference is what marks the stream closed; nothing else is released
            // here.
            blob = null;
            base.Dispose(disposing);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void EnsureOpen() {
            if (blob == null)
                throw new IOException("Stream is closed");
        }
    }
}
