/*
 * Manages the file stream behind a snapshot connection. Open creates or opens the file for read
 * and write. CreateWriter truncates the file and, if Compress is set, wraps the stream in gzip
 * before returning an indented XmlWriter. CreateReader sniffs whether the content is compressed
 * and wraps the stream to match. All these methods share the one stream field, and Close releases
 * it so IsOpened turns false; the mapper calls Open, then CreateWriter, then Close.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System;
using Devart.Shell;

namespace Devart.SytaTor.Snapshot
{
    public class SnapshotObjectSourceConnection : IDbObjectSourceConnection
	{
		/// <summary>
		/// Null while closed; it may be replaced by a GZipStream wrapping the file stream, and
		/// Close then closes that wrapper.
		/// </summary>
		Stream _fileStream;

		public SnapshotObjectSourceConnection(IIocContainer container, string filePath, Guid providerId)
		{
			Location = new SnapshotLocation(filePath, providerId);
		}

		public bool Compress { get; set; }

		public IDbObjectModel InitialServer { get; set; }

        public ILocation Location { get; private set; }

		public bool IsOpened
		{
			get
			{
				return _fileStream != null;
			}
		}

		public IDictionary<DbObjectType, string> DefaultOwners
		{
			get { throw new NotSupportedException(); }
		}

        public void Open()
		{
			try
			{
				// FileShare.Read lets other processes open the file for reading while it is held
				// here, but not for writing.
				_fileStream = File.Open(Location.Moniker, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (Exception ex)
			{
				throw new InvalidSnapshotException("Could not open or create the snapshot file.", ex);
			}
		}

		public void Close()
		{
			if (_fileStream != null)
			{
				_fileStream.Close();
				_fileStream = null;
			}
		}

		public XmlWriter CreateWriter()
		{
			if (!IsOpened) Open();
			// Truncating first keeps a shorter snapshot from leaving trailing bytes of the
			// previous content.
			_fileStream.SetLength(0);
			if (Compress)
				_fileStream = new GZipStream(_fileStream, CompressionMode.Compress);

			return XmlWriter.Create(_fileStream, new XmlWriterSettings() { OmitXmlDeclaration = false, Indent = true, NewLineHandling = NewLineHandling.None, NewLineOnAttributes = false, CheckCharacters = false });
		}

		public XmlReader CreateReader()
		{
			if (!IsOpened) Open();
			if (SeemsCompressed(_fileStream))
			{
				_fileStream = new GZipStream(_fileStream, CompressionMode.Decompress, false);
				// Records the detected format in Compress, which CreateWriter and the mapper then
				// follow.
				Compress = true;
			}
			return XmlReader.Create(_fileStream, new XmlReaderSettings() { CheckCharacters = false, IgnoreComments = true , IgnoreWhitespace = true});
		}

		public bool IsSameLocation(ILocation location)
		{
			return ((SnapshotLocation)this.Location).Equals(location);
		}

		static bool SeemsCompressed(Stream fileStream)
		{
			string comparer = "<?xml";
			var buffer = new char[comparer.Length];
			var reader = new StreamReader(fileStream);
			reader.Read(buffer, 0, buffer.Length);

			// Rewinds so the stream handed on afterwards starts again from the first byte.
			fileStream.Position = 0;

			// An empty or new file reads as all zero chars and is treated as uncompressed.
			if (buffer.All(at => at == '\0'))
				return false;

			// Any start other than the literal text <?xml, such as a gzip header, is taken as
			// compressed.
			return !comparer.SequenceEqual(buffer);
		}
	}
}
