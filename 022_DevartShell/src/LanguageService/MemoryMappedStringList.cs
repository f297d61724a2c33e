using System.Text;
using System.IO;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.LanguageService
{
	public class MemoryMappedStringList: StringListEx
	{
		FileStream _mappedFile;
		int _count;

		/// <summary>
		/// Unicode encoding by deafult.
		/// </summary>
		Encoding EncodingUsed
		{
			get
			{
				return Encoding.Unicode;
			}
		}

		public MemoryMappedStringList(IStringListEx source) : base(source)
		{

			// The count is kept separately because file-backed strings are only added to the list
			// by Open.
			_count = source.Count;
			if (_count > 0)
			{
				// Estimates the byte size at two bytes per character; above 1 MB the text goes to
				// a temporary file instead of memory.
				long averageFileSize = source.TextLength * 2;
				if (averageFileSize > 1024 * 1024)
					CreateFileAndWriteDown(source, FileUtils.GetUniqueFileNameInTempDirectory("parse"));
				else
					WriteList(source);
			}
		}

		/// <summary>
		/// Writes source string list to memory.
		/// </summary>
		/// <param name="source"></param>
		void WriteList(IStringListEx source)
		{
			foreach (var str in source)
			{
				Add(str);
			}
			CopyBreaks(source);
		}

		/// <summary>
		/// Opens file and reads strings from it.
		/// </summary>
		public void Open()
		{
			// Does nothing when the list was filled in memory; the reader closes the file stream
			// when it is disposed, so Open works only once.
			if (_mappedFile == null)
				return;
			_mappedFile.Seek(0, SeekOrigin.Begin);
			using (BinaryReader reader = new BinaryReader(_mappedFile, EncodingUsed))
			{
				//binary reader
				for (int i = 0; i < _count; i++)
				{
					Add(reader.ReadString());
				}
			}
		}

		/// <summary>
		/// Releases file (deletes).
		/// </summary>
		public void Release()
		{
			if (_mappedFile != null)
			{
				try
				{
					// Deletion failures are ignored, so a locked file may be left in the temp
					// folder.
					File.Delete(_mappedFile.Name);
				}
				catch { }
			}
		}

		//writes list to file
		void CreateFileAndWriteDown(IStringListEx source, string fileName)
		{
			_mappedFile = new FileStream(fileName,
				FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite, /*bufferSize:*/ 1024 * 1024, /*useAsync:*/false);

			// Strings are length-prefixed, which Open relies on to read back exactly _count
			// entries; the writer is left open so the stream stays usable.
			BinaryWriter _binWriter = new BinaryWriter(_mappedFile, EncodingUsed);
			foreach (var str in source)
			{
				_binWriter.Write(str);
			}
			_mappedFile.Flush();
		}
	}
}
