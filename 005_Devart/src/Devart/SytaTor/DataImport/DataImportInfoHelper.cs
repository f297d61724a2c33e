/*
 * Reads the header of an import template and turns it into a TemplateInfo with a localized format
 * description. The header is the FormatVersion attribute plus the Format, FileSupport and
 * PasswordSupport elements. The instance GetInfo opens the template from an embedded resource or a
 * file path and closes the reader afterwards. The static GetInfo parses with a fixed count of Read
 * calls and leaves the reader on the element after PasswordSupport, where
 * DataImportSerializer.DeSerialize continues with the same reader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.Shell;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	internal class DataImportInfoHelper : InfoHelper
	{
		public override TemplateInfo GetInfo(string resourceName, bool embedded)
		{
			XmlTextReader reader = null;
			try
			{
				if (embedded)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					Stream stream = assembly.GetManifestResourceStream(resourceName);
					reader = new XmlTextReader(stream);
				}
				else
					reader = new XmlTextReader(resourceName);

				// External resources are not resolved, and dropping whitespace nodes keeps the
				// fixed Read counts in the static GetInfo landing on element and text nodes only.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				int version;
				TemplateInfo retInfo = GetInfo(reader, out version);
				retInfo.Embedded = embedded;
				retInfo.ResourceName = resourceName;

				return retInfo;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		internal static TemplateInfo GetInfo(XmlTextReader reader, out int version)
		{
			try
			{
				// From here each Read moves one node in the order Serialize writes them (start
				// tag, text, end tag); a missing or empty FormatVersion reads as version 0.
				reader.MoveToContent();
				string attr = reader.GetAttribute(DataImportSerializer.FormatVersionAttribute);
				if (!string.IsNullOrEmpty(attr))
					version = int.Parse(attr, NumberStyles.Integer);
				else
					version = 0;

				reader.Read();
				reader.Read();

				FileFormats format = (FileFormats)Enum.Parse(typeof(FileFormats), reader.Value, true);

				reader.Read(); reader.Read(); reader.Read();
				bool showFile = bool.Parse(reader.Value);

				reader.Read(); reader.Read(); reader.Read();
				bool showPassword = bool.Parse(reader.Value);

				// Steps past the PasswordSupport end tag onto the next element.
				reader.Read(); reader.Read();

				return new TemplateInfo(format, showFile, showPassword, GetFormatDescription(format));
			}
			catch (Exception exc)
			{
				// Parse and XML errors become a MessageException with the same message; an unknown
				// format name, for example, raises ArgumentException in Enum.Parse and is wrapped,
				// while an OverflowException from int.Parse is rethrown unchanged.
				if (exc is XmlException || exc is ArgumentException || exc is InvalidOperationException
					|| exc is IOException || exc is UnauthorizedAccessException || exc is FormatException)
					throw new MessageException(exc.Message, exc);
				throw;
			}
		}

		private static string GetFormatDescription(FileFormats format)
		{
			switch (format)
			{
				case FileFormats.Text:
					return R.FormatDescriptionText;
				case FileFormats.Csv:
					return R.FormatDescriptionCsv;
				case FileFormats.Xml:
					return R.FormatDescriptionXml;
				case FileFormats.Excel:
					return R.FormatDescriptionExcel;
				case FileFormats.GoogleSheets:
					return R.FormatDescriptionGoogleSheets;
				case FileFormats.Excel2007:
					return R.FormatDescriptionExcel2007;
				case FileFormats.Dbf:
					return R.FormatDescriptionDbf;
				case FileFormats.Access:
					return R.FormatDescriptionAccess;
				case FileFormats.Odbc:
					return R.FormatDescriptionOdbc;
				case FileFormats.Json:
					return R.FormatDescriptionJson;
				// Formats without a listed description get an empty string.
				default:
					return string.Empty;
			}
		}
	}
}
