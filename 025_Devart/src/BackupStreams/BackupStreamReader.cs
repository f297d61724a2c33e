/*
 * Reads fixed-size structures, raw bytes and offset-addressed strings from a backup stream. It
 * keeps two cursors: position, which sequential reads advance, and readOffset, the base that
 * ReadString adds field offsets to. SetReadOffset moves both cursors to the same place. ReadString
 * seeks the stream without updating position, so the next sequential read moves the stream back
 * first.
 */
using System.IO;
using System.Runtime.InteropServices;

using Devart.SqlBackupReader;
using Interop.Layouts;

namespace BackupStreams {
    internal class BackupStreamReader {
        internal readonly Stream stream;
        private long readOffset;
        /// <summary>
        /// Where the next sequential read starts; it can differ from stream.Position after
        /// ReadString has seeked.
        /// </summary>
        private long position;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BackupStreamReader(Stream stream) {
            this.stream = stream;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public long GetReadOffset() {
            return this.readOffset;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetReadOffset(long value) {
            this.readOffset = value;
            // Sequential reads then start at the same base that string offsets are measured from.
            this.position = this.readOffset;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public long GetPosition() {
            return this.position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReadStructure<T>(out T value) {
            this.ReadStructureWithPrefix<T>(null, out value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] ReadBytes(int count) {
            byte[] buffer = new byte[count];
            // The stream is moved only when something else, such as ReadString, has moved it since
            // the last sequential read.
            if (this.stream.Position != this.position) {
                this.stream.Position = this.position;
            }
            // A read that returns fewer bytes than requested is treated as a malformed backup, not
            // returned as partial data.
            if (this.stream.Read(buffer, 0, count) != count) {
                throw new MtfStructureException(this.stream);
            }
            this.position = this.stream.Position;
            return buffer;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ByteData ReadByteData(int count) {
            return new ByteData(ReadBytes(count));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReadStructureWithPrefix<T>(object prefix, out T value) {
            // Only the size of T minus the prefix's marshalled size is read, and the prefix is
            // passed to ByteData with those bytes; for example, a 52-byte T with a 4-byte prefix
            // reads 48 bytes.
            int size = Marshal.SizeOf(typeof(T));
            int prefixSize = prefix == null ? 0 : Marshal.SizeOf(prefix);
            ByteData data = ReadByteData(size - prefixSize);
            if (prefix == null) {
                data.ReadStructure<T>(0, out value);
                return;
            }
            data.ReadStructure<T>(0, prefix, out value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ReadString(SchemaVersion field) {
            // Major is the byte count and Minor the offset from readOffset, and a count below 1
            // yields null; for example, readOffset 1024, Minor 40 and Major 16 seeks to 1064 and
            // reads 16 bytes.
            if (field.Major < 1) {
                return null;
            }
            byte[] buffer = new byte[field.Major];
            if (this.stream.Seek(this.readOffset + field.Minor, SeekOrigin.Begin) < 0L ||
                this.stream.Read(buffer, 0, field.Major) != field.Major) {
                throw new MtfStructureException(this.stream);
            }
            return new ByteData(buffer).ReadString(0, field.Major);
        }
    }
}
