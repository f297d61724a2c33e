/*
 * Builds an XML import preview as a background task. After validating the path, it reads up to the
 * first 1,048,576 characters as raw text. It then rewinds the underlying stream and scans up to
 * 255 elements to gather candidate tag names, taking the most frequent one as the suggested
 * parent. Execute returns an array of the extract, the tag names and the parent. On an
 * XmlException, the tag names and parent stay null and an error is recorded instead of thrown.
 */
using Devart.SytaTor.DataImport;
using Devart.Shell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace DataImportWizards
{
	internal class XmlPreviewLoader : BackgroundTask
	{
		private XmlImportOptions importOptions;

		public XmlPreviewLoader(IOptionGroup options) => importOptions = (XmlImportOptions)options;

		public override object Execute()
		{
			TextPreviewLoader.GetFileEncoding(importOptions.FileName, false);

			// Only ReadBeginning receives the cancellation check; the tag scan does not poll it.
			Action<CancelEventArgs> progressDelegate = CheckCancellation;
			using (var fs = new FileStream(importOptions.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
			using (var reader = new StreamReader(fs, importOptions.Encoding))
			{
				string beginExtract = ReadBeginning(reader, progressDelegate);

				string[] tags = null;
				string parent = null;
				try
				{
					// CollectTagNames sets BaseStream.Position to 0. That way the XML reader
					// starts at the file's first byte, however far the StreamReader has already
					// buffered.
					tags = CollectTagNames(reader.BaseStream, out parent);
				}
				catch (System.Xml.XmlException)
				{
					SetError(new MessageException(Devart.SytaTor.DataExportImportSR.XmlPreviewError));
				}
				return new object[] { beginExtract, tags, parent };
			}
		}

		/// <summary>
		/// Reads only the first node. If it is an XML declaration with a non-empty encoding
		/// attribute, that name is resolved with Encoding.GetEncoding, and an unknown name becomes
		/// a MessageException. Otherwise the method falls back to byte-based detection, which
		/// reopens the file.
		/// </summary>
		internal static System.Text.Encoding DetectXmlEncoding(string fileName)
		{
			TextPreviewLoader.ValidateFilePath(ref fileName);
			// With XmlResolver set to null, the DTD is parsed but no external resource it refers
			// to is fetched.
			var xmlReaderSettings = new XmlReaderSettings()
			{
				IgnoreWhitespace = true,
				IgnoreComments = true,
				CheckCharacters = false,
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null
			};
			using (var xmlReader = XmlReader.Create(fileName, xmlReaderSettings))
			try
			{
				if (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.XmlDeclaration && xmlReader.HasAttributes)
				{
					string encodingFromXmlDeclaration = xmlReader.GetAttribute("encoding");
					if (!string.IsNullOrEmpty(encodingFromXmlDeclaration))
					{
						try
						{
							return Encoding.GetEncoding(encodingFromXmlDeclaration);
						}
						catch (ArgumentException ex2)
						{
							throw new MessageException(ex2.Message, ex2);
						}
					}
				}
			}
			catch (XmlException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			return TextPreviewLoader.DetectFileEncoding(fileName, true);
		}

		private static string ReadBeginning(StreamReader reader, Action<CancelEventArgs> progress)
		{
			// Reads in 1024-character chunks. The inner loop stops partway through a chunk once
			// the 1,048,576-character limit is reached, so the result never exceeds it.
			const int beginExtractLen = 1024 * 1024;
			int charsRead = 1024;
			char[] charsBuffer = new char[charsRead];
			StringBuilder resultStr = new StringBuilder(charsRead);
			var cancelArgs = new CancelEventArgs();
			while (!reader.EndOfStream && resultStr.Length < beginExtractLen)
			{
				progress?.Invoke(cancelArgs);
				if (cancelArgs.Cancel)
					return null;

				int read = reader.Read(charsBuffer, 0, charsBuffer.Length);
				for (int i = 0; i < read && resultStr.Length < beginExtractLen; i++)
					resultStr.Append(charsBuffer[i]);
			}
			return resultStr.ToString();
		}

		/// <summary>
		/// An element with attributes is counted under its own name. An element without attributes
		/// that is not self-closed becomes pending, and it is counted only if the next node is
		/// another element. Any other node clears the pending name. Example: for
		/// &lt;rows&gt;&lt;row&gt;&lt;a&gt;1&lt;/a&gt;&lt;/row&gt;&lt;row&gt;&lt;a&gt;2&lt;/a&gt;&lt;/row&gt;&lt;/rows&gt;,
		/// "rows" is counted once and "row" twice, while "a" is dropped by its text node.
		/// </summary>
		private static string[] CollectTagNames(Stream stream, out string parentTag)
		{
			stream.Position = 0;
			var readerSettings = new XmlReaderSettings()
			{
				IgnoreWhitespace = true,
				IgnoreComments = true,
				CheckCharacters = false,
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null
			};
			var xmlReader = XmlReader.Create(stream, readerSettings);

			Dictionary<string, int> allTagsNames = new Dictionary<string, int>(10);
			int itemsCount = 0;

			var parentTagName = string.Empty;

			// itemsCount grows for every element read, with or without a count, so the scan stops
			// after 255 elements.
			while (xmlReader.Read() && itemsCount < 255)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (parentTagName.Length > 0)
					{
						CountTag(parentTagName, allTagsNames);
						parentTagName = string.Empty;
					}

					var tagName = string.Empty;
					if (xmlReader.HasAttributes)
						tagName = xmlReader.Name;
					//not self closed tag
					//example <></>
					else if (!xmlReader.IsEmptyElement)
						parentTagName = xmlReader.Name;

					if (!string.IsNullOrEmpty(tagName))
						CountTag(tagName, allTagsNames);
					itemsCount++;
				}
				else
					parentTagName = string.Empty;
			}
			// Only a strictly higher count replaces the leader, so on a tie the tag met first in
			// the dictionary's enumeration wins. With no counted tags, parentTag stays null and
			// the array is empty.
			parentTag = null;
			int maxCount = 0;
			foreach (var item in allTagsNames)
				if (item.Value > maxCount)
				{
					parentTag = item.Key;
					maxCount = item.Value;
				}
			var result = new string[allTagsNames.Count];
			allTagsNames.Keys.CopyTo(result, 0);
			return result;
		}
		private static void CountTag(string tagName, Dictionary<string, int> tagCounts)
		{
			if (tagCounts.ContainsKey(tagName))
			{
				tagCounts[tagName]++;
				return;
			}
			tagCounts.Add(tagName, 1);
		}
	}
}
