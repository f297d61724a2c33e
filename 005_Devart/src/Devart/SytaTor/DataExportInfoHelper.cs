/*
 * Reads a data export template and builds a TemplateInfo that describes its format. The template
 * comes either from an embedded resource of the executing assembly or from a file on disk. GetInfo
 * takes the format from the first element of the XML document: a DataExportTemplate element names
 * it in its Format attribute, and any other element name is looked up in FormatStrings. The format
 * then selects a localized description through GetFormatDesciption. Read and parse failures are
 * rethrown as MessageException, so callers handle one exception type for unreadable or corrupt
 * templates.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;

using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Reads information about data export templates.
	/// </summary>
	internal class DataExportInfoHelper : InfoHelper
	{
		/// <summary>
		/// Returns TemplateInfo based on specified ResourceName and stream.
		/// </summary>
		/// <param name="resourceName">Resource name.</param>
		/// <param name="embedded">Is resource embedded or not.</param>
		/// <returns>Resource info.</returns>
		public override TemplateInfo GetInfo(string resourceName, bool embedded)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, external DTDs and entities that the template refers to are not
			// fetched while it loads.
			document.XmlResolver = null;
			Stream stream = null;

			try
			{
				// The embedded flag picks the source: a manifest resource name in the executing
				// assembly, or a file path opened read-only.
				if (embedded)
					stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				else
					stream = new FileStream(resourceName, FileMode.Open, FileAccess.Read);

				FileFormats format = FileFormats.Text;
				bool found = false;
				document.Load(stream);

				// Only the first element child of the document decides the format; nodes before
				// it, such as an XML declaration or comments, are skipped, and the break ends the
				// search after it.
				foreach (XmlNode node in document.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
					{
						if (node.Name == "DataExportTemplate")
						{
							string formatStr = node.Attributes["Format"].Value;
							// Parsing ignores case, so Format="csv" and Format="Csv" both give
							// FileFormats.Csv; an unknown name makes Enum.Parse throw
							// ArgumentException, which is reported as a corrupt template.
							format = (FileFormats)Enum.Parse(typeof(FileFormats), formatStr,true);
						}
						else if (!FormatStrings.TryGetValue(node.Name, out format))
							throw new ArgumentException();
					
						found = true;
						break;
					}
				}

				// A document with no element at all goes down the same ArgumentException path and
				// is reported as corrupt.
				if (!found)
					throw new ArgumentException();

				string description = GetFormatDesciption(format);
				TemplateInfo info;
				// These two formats use the overload with an extra empty string argument; all
				// other formats use the four-argument constructor.
				if (format == FileFormats.Odbc || format == FileFormats.GoogleSheets)
					info = new TemplateInfo(format, true, false, description, string.Empty);
				else
					info = new TemplateInfo(format, true, false, description);

				info.Embedded = embedded;
				info.ResourceName = resourceName;
				return info;
			}
			catch (IOException e)
			{
				throw new MessageException(e.Message, e);
			}
			catch (UnauthorizedAccessException e)
			{
				throw new MessageException(e.Message, e);
			}
			catch (Exception e)
			{
				// These exceptions mean the content could not be parsed or mapped to a format, so
				// they become the corrupt-template message; any other exception propagates
				// unchanged.
				if (e is XmlException || e is ArgumentNullException || e is ArgumentException ||
					e is InvalidOperationException)
					throw new MessageException(DbErrorsRes.ErrorCorruptTemplate, e);
				throw;
			}
			finally
			{
				// This runs after the return too, so the stream is closed on success and on every
				// failure.
				if (stream != null)
					stream.Close();
			}
		}

		private static Dictionary<string, FileFormats> formatStrings;

		/// <summary>
		/// Maps root element names to formats with case-sensitive keys; GoogleSheets has no entry,
		/// so it can only be reached through the Format attribute of a DataExportTemplate element.
		/// </summary>
		internal static Dictionary<string, FileFormats> FormatStrings
		{
			get
			{
				// Built on first access and reused on every later call.
				if (formatStrings == null)
				{
					formatStrings = new Dictionary<string, FileFormats>();
					formatStrings.Add("DbfOptions", FileFormats.Dbf);
					formatStrings.Add("CsvOptions", FileFormats.Csv);
					formatStrings.Add("AccessOptions", FileFormats.Access);
					formatStrings.Add("ExcelOptions", FileFormats.Excel);
					formatStrings.Add("Excel2007Options", FileFormats.Excel2007);
					formatStrings.Add("HtmlOptions",FileFormats.Html);
					formatStrings.Add("OdbcOptions", FileFormats.Odbc);
					formatStrings.Add("PdfOptions", FileFormats.Pdf);
					formatStrings.Add("RtfOptions", FileFormats.Rtf);
					formatStrings.Add("TextOptions", FileFormats.Text);
					formatStrings.Add("JsonOptions", FileFormats.Json);
					formatStrings.Add("XmlOptions", FileFormats.Xml);
					formatStrings.Add("SqlOptions", FileFormats.Sql);
				}
				return formatStrings;
			}
		}

		/// <summary>
		/// A format without a case here gets an empty description.
		/// </summary>
		private static string GetFormatDesciption(FileFormats format)
		{
			switch (format)
			{
				case FileFormats.Csv:
					return DataEditorSR.FormatDescriptionCsv;
				case FileFormats.Text:
					return DataEditorSR.FormatDescriptionText;
				case FileFormats.Xml:
					return DataEditorSR.FormatDescriptionXml;
				case FileFormats.Json:
					return DataEditorSR.FormatDescriptionJson;
				case FileFormats.Excel:
					return DataEditorSR.FormatDescriptionExcel;
				case FileFormats.Excel2007:
					return DataEditorSR.FormatDescriptionExcel2007;
				case FileFormats.Dbf:
					return DataEditorSR.FormatDescriptionDbf;
				case FileFormats.Access:
					return DataEditorSR.FormatDescriptionAccess;
				case FileFormats.Odbc:
					return DataEditorSR.FormatDescriptionOdbc;
				case FileFormats.Html:
					return DataEditorSR.FormatDescriptionHtml;
				case FileFormats.Rtf:
					return DataEditorSR.FormatDescriptionRtf;
				case FileFormats.Pdf:
					return DataEditorSR.FormatDescriptionPdf;
				case FileFormats.Sql:
					return DataEditorSR.FormatDescriptionSql;
				case FileFormats.GoogleSheets:
					return DataEditorSR.FormatDescriptionGoogleSheets;
			}
			return string.Empty;
		}
	}
}
