/*
 * Builds a preview of a text import file as a background task. Execute first validates the path,
 * then opens the file with shared read/write access and the encoding from the options. It collects
 * at most 50 lines: the header line, plus the lines after the skip count, or only every other one
 * of those when even-lines-only is set. Failures while reading are recorded through SetError and
 * give a null result. The static path-validation and encoding helpers are also called by
 * XmlPreviewLoader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;

using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace DataImportWizards
{
	internal class TextPreviewLoader : BackgroundTask
	{
		private TextImportOptions importOptions;

		public TextPreviewLoader(IOptionGroup options) => importOptions = (TextImportOptions)options;

		public override object Execute()
		{
			// This call is made only for its checks. With detection off, it opens and closes the
			// file so that a bad path or an access problem surfaces as a MessageException. It sits
			// outside the try, so those exceptions leave Execute instead of going through
			// SetError.
			GetFileEncoding(importOptions.FileName, false);

			IList<string> lines = null;
			try
			{
				using (FileStream fs = new FileStream(importOptions.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				using (var reader = new StreamReader(fs, importOptions.Encoding))
					lines = ReadPreviewLines(reader, importOptions.HeaderPosition - 1, importOptions.SkipLinesCount, importOptions.ImportEvenLinesOnly, CheckCancellation);
			}
			catch (System.Exception e)
			{
				// Any failure here is recorded on the task, and the task returns null instead of
				// throwing. This includes the MessageException raised for lines too long to
				// preview.
				SetError(e);
				return null;
			}
			return lines;
		}

		/// <summary>
		/// When detectEncoding is false, the result is null, and the call only proves that the path
		/// is valid and the file can be opened.
		/// </summary>
		internal static System.Text.Encoding GetFileEncoding(string fileName, bool detectEncoding)
		{
			ValidateFilePath(ref fileName);
			return DetectFileEncoding(fileName, detectEncoding);
		}

		internal static void ValidateFilePath(ref string fileName)
		{
			// The switch turns four failure results into user-facing MessageExceptions. Any other
			// result returns without throwing.
			switch (FileUtils.ValidatePath(ref fileName, null, ValidatePathOptions.ValidateFolderPath | ValidatePathOptions.CheckFileExist, null))
			{
				case ValidatePathResult.PathOrName:
					throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNotExists, fileName));
				case ValidatePathResult.Folder:
					throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FolderNotExists, Path.GetDirectoryName(fileName)));
				case ValidatePathResult.InvalidFilePath:
					throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
				case ValidatePathResult.InvalidFolderPath:
					throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
			}
		}

		/// <summary>
		/// Opens the file to prove it can be read and, if asked, reads its encoding with
		/// FileUtils.GetEncoding. IO, argument and access exceptions are rewrapped as
		/// MessageException with the same message. The finally block closes the stream on every
		/// path.
		/// </summary>
		internal static System.Text.Encoding DetectFileEncoding(string fileName, bool detectEncoding)
        {
			System.Text.Encoding encoding = null;
			System.IO.FileStream fileStream = null;
			try
			{
				fileStream = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
				if (detectEncoding)
				{
					encoding = FileUtils.GetEncoding(fileStream);
				}
			}
			catch (System.IO.IOException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			catch (System.ArgumentException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			catch (System.UnauthorizedAccessException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return encoding;
		}

		/// <summary>
		/// Example: with headerIndex 0, skipLinesCount 2 and evenLinesOnly set, index 0 is kept as
		/// the header, index 1 is dropped, indexes 2 and 4 are kept, and index 3 is dropped. This
		/// continues until 50 lines are kept or the reader runs out of lines.
		/// </summary>
		private static IList<string> ReadPreviewLines(StreamReader reader, int headerIndex, int skipLinesCount, bool evenLinesOnly, Action<CancelEventArgs> checkCancellation)
		{
			const int LinesCount = 50;
			int index = 0;
			IList<string> lines = new List<string>(LinesCount);
			var cancelArgs = new CancelEventArgs();
			var lineReader = new LineReader();
			while (lines.Count < LinesCount)
			{
				// Cancellation is polled before every line. A cancel returns null rather than the
				// lines gathered so far.
				checkCancellation?.Invoke(cancelArgs);
				if (cancelArgs.Cancel)
					return null;

				string line = null;
				try
				{
					line = lineReader.ReadLine(reader);
				}
				catch (LimitExceededException)
				{
					throw new MessageException(DataExportImportSR.ImportFileHasLongLinesForPreview);
				}

				if (line == null)
					break;

				// The header check comes first, so the header line is kept even when its index is
				// below the skip count.
				if (index == headerIndex)
					lines.Add(line);
				else if (index >= skipLinesCount)
					if(!evenLinesOnly || (index - skipLinesCount) % 2 == 0)
						lines.Add(line);

				index++;
			}
			return lines;
		}
	}
}
