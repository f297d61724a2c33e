/*
 * Implements a TextReader whose data comes straight from the arrays handed to Write, one chunk at
 * a time. Write publishes a chunk and blocks until the reader has consumed it. When the
 * ReadPosition setter reaches WritePosition, it releases the writer and blocks the reader until
 * the next Write or EndWriting. EndWriting marks the end of data, and TerminateWriting stores an
 * exception that both sides rethrow after being woken.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
    /// <summary>
    /// A buffer that hands the written data over to the reader. Please note that all the methods are synchronous.
    /// </summary>
    internal class DynamicBuffer : TextReader, IBufferedFileStreamWriter
    {
        #region Private members

        private int readPosition;
        private int offset;
        private int count;
        private char[] internalBuffer;
        /// <summary>
        /// lockRead wakes a reader waiting for the next chunk, and lockWrite wakes a writer waiting
        /// for its chunk to be read.
        /// </summary>
        private AutoResetEvent lockRead = new AutoResetEvent(false), lockWrite = new AutoResetEvent(false);
        /// <summary>
        /// This is a manual-reset event, so it stays set after the first Write and WaitWritten
        /// blocks only before any data arrives.
        /// </summary>
        private ManualResetEvent canRead = new ManualResetEvent(false);
        private bool hasEnded;
        private bool wrote;
        private Exception pendingException;
        private object syncRoot = new object();

        internal int ReadPosition
        {
            get 
            {
                ThrowPendingException();
                return this.readPosition;
            }
            private set 
            {
                // Skipped when no buffer has been written yet.
                if (this.internalBuffer != null && value > this.internalBuffer.Length)
                    throw new ArgumentException("readPosition exeeds internalBuffer");
                ThrowPendingException();
                this.readPosition = value; 
                if (this.internalBuffer == null || this.readPosition == this.WritePosition)
                {
                    this.lockWrite.Set();
                    ThrowPendingException();
                    if (!this.hasEnded)
                        this.lockRead.WaitOne();
                }
            }
        }

        internal int WritePosition
        {
            get { return this.offset + this.count; }
        }

        internal char[] Buffer
        {
            get { return this.internalBuffer; }
        }

        internal void WaitWritten()
        {
            ThrowPendingException();
            this.canRead.WaitOne();
            ThrowPendingException();
        }

        private void ThrowPendingException()
        {
             if (pendingException != null)
                throw pendingException;
        }

        #endregion

        #region Overriden members

        public override int Peek()
        {
            this.WaitWritten();
            if (ReadPosition < WritePosition)
                return this.internalBuffer[ReadPosition];
            return -1;
        }

        public override int Read()
        {
            this.WaitWritten();
            if (ReadPosition < WritePosition)
            {
                int result = this.internalBuffer[ReadPosition];
                ReadPosition++;
                return result;
            }
            return -1;
        }

        public override int Read(char[] buffer, int index, int length)
        {
            int actualRead = 0;
            do
            {
                this.WaitWritten();
                // Copies at most what remains of the current chunk. The loop runs until length is
                // met or writing has ended, so a short count means end of data.
                int ammoutRead = Math.Min(length, (this.WritePosition - this.ReadPosition));
                if (ammoutRead > 0)
                {
                    Array.Copy(this.internalBuffer, this.readPosition, buffer, index, ammoutRead);
                    this.ReadPosition += ammoutRead;
                    actualRead += ammoutRead;
                    length -= ammoutRead;
                    index += ammoutRead;
                }
            } while (length > 0 && !this.hasEnded);
            return actualRead;
        }

        public override int ReadBlock(char[] buffer, int index, int count)
        {
            return this.Read(buffer, index, count);
        }

        public override string ReadToEnd()
        {
            StringBuilder result = new StringBuilder();
            do
            {
                this.WaitWritten();
                // Takes the rest of the current chunk. Setting ReadPosition to WritePosition then
                // waits for the next chunk, until EndWriting.
                result.Append(this.internalBuffer, ReadPosition, WritePosition - ReadPosition);
                this.ReadPosition = WritePosition;
            }
            while (!this.hasEnded);
            return result.ToString();
        }

        #endregion

        #region Public members

        public void Write(char[] sourceBuffer, int sourceIndex, int length)
        {
            if (length == 0)
                return;
            // The caller's array is kept by reference, so it must stay unchanged until this call
            // returns.
            this.internalBuffer = sourceBuffer;
            this.count = length;
            this.offset = sourceIndex;
            // Reading starts at the chunk's first character. Since length is non-zero, this setter
            // does not block.
            this.ReadPosition = sourceIndex;
            // From the second chunk on, this wakes the reader left waiting in the ReadPosition
            // setter.
            if (this.wrote)
                this.lockRead.Set();
            this.wrote = true;
            this.canRead.Set();
            ThrowPendingException();
            // Blocks until the reader reaches the end of this chunk.
            if (this.internalBuffer.Length != 0)
                this.lockWrite.WaitOne();
        }

        public void EndWriting()
        {
            // Wakes a reader waiting for data or for the next chunk, and the read loops then exit
            // on hasEnded.
            this.hasEnded = true;
            this.canRead.Set();
            this.lockRead.Set();
        }

        /// <summary>
        /// Terminates the buffer; the given exception is rethrown to the reader and the writer
        /// </summary>
        public void TerminateWriting(Exception innerException)
        {
            // All three events are set so that neither side stays blocked.
            this.pendingException = innerException;
            this.lockWrite.Set();
            this.lockRead.Set();
            this.canRead.Set();
        }

        #endregion
    }
}
