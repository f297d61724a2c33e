/*
 * Writes a text log that is appended to across sessions, with each session framed by start and
 * stop banners. Start must be called before any write, and every Write method throws while the log
 * is inactive. Open appends to an existing file and flushes after every write. When SafetyWriting
 * is on and the file cannot be opened, Open switches once to a unique sibling file name, which
 * FileName then reports.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Globalization;

using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common
{
	public class LogFile : IDisposable
	{
		/// <summary>
		/// A file no longer than this holds at most the encoding preamble, so it counts as empty.
		/// </summary>
		const int UnicodePreambleLen = 3;

		string fileName;
		Encoding encoding;
		StreamWriter writer;
		bool active;
		bool safetyWriting;

		public LogFile(string fileName, Encoding encoding)
		{
			this.encoding = encoding;
			this.fileName = fileName;
	}

        private void Dispose(bool disposing)
		{
			if (disposing)
				Stop();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
		public bool SafetyWriting
		{
			get => safetyWriting;
			set => safetyWriting = value;
		}

		public string FileName => fileName;

		public Encoding Encoding => encoding;

		public void Start()
		{
			if (active)
				Stop();

			Open();
			// Active must be set before the banner, because WriteLine throws while the log is
			// inactive.
			active = true;

			// Two blank lines separate this session from earlier content already in the file.
			if (writer.BaseStream.Length > UnicodePreambleLen)
			{
				WriteLine(string.Empty);
				WriteLine(string.Empty);
			}

			WriteLine("===========================================");
			WriteLine(string.Format(CultureInfo.CurrentCulture, "Log started at {0}", DateTime.Now));
			WriteLine("===========================================");
		}

		public void Stop()
		{
			// The closing banner is written only for a running session, so calling Stop twice, or
			// before Start, writes nothing.
			if (active)
			{
				WriteLine("===========================================");
				WriteLine(string.Format(CultureInfo.CurrentCulture, "Log stopped at {0}", DateTime.Now));
				WriteLine("===========================================");
			}

			active = false;

			if (writer != null)
			{
				writer.Close();
				writer.Dispose();
			}
		}

		public void Write(string line)
		{
			if (!active)
				throw new InvalidOperationException("Log file not started.");
			writer.Write(line);
		}

		public void WriteLine(string line)
		{
			if (!active)
				throw new InvalidOperationException("Log file not started.");
			writer.WriteLine(line);
		}

		public void WriteError(string errorMsg)
		{
			if (!active)
				throw new InvalidOperationException("Log file not started.");

			WriteLine(string.Format(CultureInfo.CurrentCulture, UtilsSR.LogFileError, errorMsg));
		}

		void Open()
		{
			if (string.IsNullOrEmpty(fileName))
				throw new InvalidOperationException("file name not initialized");

			for (var pass = 0; pass < 2; pass++)
			{
				try
				{
					// Appends when the file exists, otherwise creates it.
					writer = new StreamWriter(fileName, File.Exists(fileName), encoding);
					writer.AutoFlush = true;
				}
				catch (Exception e)
				{
					if (e is IOException || e is UnauthorizedAccessException)
					{
						// If previous log file is locked, try new unique file.
						if (safetyWriting && pass == 0)
						{
							var extension = Path.GetExtension(fileName);
							// For example, "app.log" gives the base "app" and the extension
							// ".log", which are passed on to get a unique name for the second
							// pass.
							var basicFileName = fileName.Substring(0, fileName.Length - extension.Length);
							fileName = FileUtils.GetUniqueFileName(basicFileName, extension);
						}
						else
							throw;
					}
					continue;
				}
				break;
			}
		}
	}
}
