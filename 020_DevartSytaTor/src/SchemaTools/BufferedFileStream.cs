/*
 * Writes character buffers produced by the BufferedOperation base to a file, a zip archive, or a
 * writer supplied by the caller. The first non-empty buffer opens the target: a FileStream, or a
 * single-entry ZipOutputStream when zip support is available and compression is requested, wrapped
 * in a StreamWriter with the configured encoding. OnStart creates the target directory. OnFinish
 * ends writing, closes only a writer this class opened, and releases the zip output. It then
 * deletes the file when Canceled is set, for instance by a failed write or close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Ionic.Zip;
using Ionic.Zlib;

namespace Devart.SytaTor.SchemaTools
{
    internal class BufferedFileStream : BufferedOperation<char>
    {
        /// <summary>
        /// Capacity passed to each CharList buffer: 8 × 1024 × 1024 = 8,388,608 characters.
        /// </summary>
        private const int BufferCapacity = 8388608;

        public bool Canceled
        {
            get { return this.canceled; }
            set { this.canceled = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public Encoding Encoding
        {
            get;
            set;
        }

        public CompressionInfo CompressionInfo
        {
            get 
            {
                // An instance is created on first read only when zip support is available;
                // otherwise the getter keeps returning null, so callers check the feature before
                // using it, as InitializeStream does.
                if (this.compressionInfo == null && ServiceManager.Features.IsAvailable("ZipSupport"))
                    this.compressionInfo = new CompressionInfo();
                return this.compressionInfo; 
            }
            set { this.compressionInfo = value; }
        }

        public bool Zip64Used
        {
            get { return this.zipUsed; }
            private set { this.zipUsed = value; }
        }

        public TextWriter TextWriter
        {
            get
            {
                // Only a writer assigned through this property or Stream is returned; the writer
                // opened internally by InitializeStream is not exposed here.
                if (!this.setWriter)
                    return null;
                return (this.stream as BufferedFileStreamFileTextWriter)?.TextWriter;
            }
            set
            {
                // Assigning a writer marks it as caller-owned, so OnFinish does not close it and
                // ProcessBuffer does not open the file.
                this.stream = new BufferedFileStreamFileTextWriter { TextWriter = value };
                this.setWriter = true;
            }
        }

        public IBufferedFileStreamWriter Stream
        {
            get{ return this.stream; }
            set
            {
                this.stream = value;
                this.setWriter = true;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            this.EnsureDirectoryIsCreated();
        }

        private void EnsureDirectoryIsCreated()
        {
            string dirName = Path.GetDirectoryName(FileName);
            // A bare file name gives an empty directory, so nothing is created.
            if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);
        }

        protected override void OnFinish()
        {
            base.OnFinish();

            // EndWriting runs before any close, so a writer that hands data to a reader can signal
            // the end of data first.
            this.stream?.EndWriting();

            try
            {
                BufferedFileStreamFileTextWriter bufferedWriter = this.stream as BufferedFileStreamFileTextWriter;
                // This is non-null only when the writer is a StreamWriter over a ZipOutputStream,
                // which is what InitializeStream builds in compressed mode.
                ZipOutputStream zipStream = (bufferedWriter?.TextWriter as StreamWriter)?.BaseStream as ZipOutputStream;
                try
                {
                    if (bufferedWriter != null)
                    {
                        // Writers assigned from outside stay open, and their owner closes them.
                        if (!this.setWriter)
                        {
                            bufferedWriter.TextWriter.Close();
                        }
                    }
                }
                catch
                {
                    // A failed close marks the output as canceled, so the outer finally deletes
                    // the partial file.
                    this.Canceled = true;
                    throw;
                }
                finally
                {
                    if (zipStream != null)
                    {
                        // The Zip64 flag is read before the underlying output is closed.
                        this.Zip64Used = zipStream.OutputUsedZip64;
                        DisposeZipStream(zipStream);
                    }
                }
            }
            finally
            {
                // This runs even if closing threw, so a canceled export does not leave its file
                // behind.
                DeleteFileIfCanceled();
            }
        }

        protected override bool ProcessBuffer(IList<char> buffer)
        {
            try
            {
                // Empty buffers are skipped, and the target is opened on the first buffer that has
                // data.
                if (buffer.Count != 0)
                {
                    if (this.stream == null)
                        this.stream = InitializeStream();
                    // The cast holds because CreateBuffer returns a CharList, and only the first
                    // Count characters are written.
                    this.stream.Write(((CharList)buffer).RawData, 0, buffer.Count);
                    buffer.Clear();
                }
            }
            catch
            {
                this.Canceled = true;
                throw;
            }
            // Returning false stops the base class from calling ProcessRecord for each character,
            // since the whole buffer is already written.
            return false;
        }

        protected override IList<char> CreateBuffer()
        {
            return new CharList(BufferCapacity);
        }

        private BufferedFileStreamFileTextWriter InitializeStream()
        {
            Stream innerStream = null;
            // The feature check comes first, so the CompressionInfo getter, which can return null,
            // is only read when it builds an instance.
            if (ServiceManager.Features.IsAvailable("ZipSupport") && this.CompressionInfo.Compress)
            {
                ZipOutputStream zipStream = new ZipOutputStream(this.FileName);
                zipStream.CompressionLevel = this.CompressionInfo.CompressionLevel;
                zipStream.ProvisionalAlternateEncoding = Encoding.Default;
                zipStream.Comment = this.CompressionInfo.ArchiveComment;
                // The field is already filled by the getter calls above, and encryption is set
                // only for a non-empty password.
                if (!string.IsNullOrEmpty(this.compressionInfo.Password))
                {
                    zipStream.Encryption = this.compressionInfo.Encryption;
                    zipStream.Password = this.compressionInfo.Password;
                }

                // The archive holds one entry, named from the output file with a .sql extension.
                zipStream.PutNextEntry(BuildZipEntryName(this.FileName));
                zipStream.EnableZip64 = Zip64Option.AsNecessary;

                innerStream = zipStream;
            }
            else
            {
                // FileMode.Create overwrites an existing file.
                innerStream = new FileStream(this.FileName, FileMode.Create);
            }

            BufferedFileStreamFileTextWriter result = new BufferedFileStreamFileTextWriter { TextWriter = new StreamWriter(innerStream, this.Encoding) };
            return result;
        }

        private static void DisposeZipStream(ZipOutputStream zipStream)
        {
            if (zipStream != null)
            {
                try
                {
                    // The non-public OutputStream property is found by reflection and its stream
                    // is closed. A missing property or a null value is only traced, and any
                    // exception is traced and not rethrown.
                    var p = typeof(ZipOutputStream).GetProperty("OutputStream", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (p != null)
                    {
                        var outputStream = p.GetValue(zipStream, null) as Stream;
                        if (outputStream != null)
                        {
                            outputStream.Close();
                        }
                        else
                            Tracer.WriteLine("\"OutputStream\" value is null");
                    }
                    else
                        Tracer.WriteLine("No \"OutputStream\" property found");
                }
                catch (Exception cleanupException)
                {
                    Tracer.WriteException(cleanupException);
                }
            }
        }

        private void DeleteFileIfCanceled()
        {
            try
            {
                // Deletion errors are traced, not rethrown, so they do not replace an exception
                // already leaving OnFinish.
                if (this.Canceled && File.Exists(this.FileName))
                {
                    File.Delete(this.FileName);
                }
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
            }
        }

        private static string BuildZipEntryName(string fileName)
        {
            // The directory and the last extension are stripped and .sql is appended: "db.zip"
            // gives "db.sql" and "dump" gives "dump.sql". Because of s > 0, a leading dot is kept,
            // so ".backup" gives ".backup.sql".
            string dir, name;
            FileUtils.DecomposePath(fileName, out dir, out name);

            int s = name.LastIndexOf('.');
            if (s > 0)
                name = name.Remove(s);

            return name + ".sql";
        }

        private bool canceled;
        private string fileName;
        private IBufferedFileStreamWriter stream;
        private CompressionInfo compressionInfo;

        private bool zipUsed;
        /// <summary>
        /// True once a writer was supplied through TextWriter or Stream; it decides whether
        /// OnFinish closes the writer.
        /// </summary>
        private bool setWriter;

    }
}
