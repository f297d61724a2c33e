/*
 * Writes export data as XML, with one element per row and each column as an attribute holding the
 * formatted value. BeginExport opens the writer on first use, writes the document start and a Data
 * element, then opens a table_-prefixed element. RowExport adds row elements inside it, and
 * EndExport closes it. With ExportDataIntoSingleFile set, successive exports share one writer and
 * one Data element, which are closed only when DestinationSequence includes Last. Otherwise each
 * export closes its own Data element and writer.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Common;
using System.Globalization;
using System.IO;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Xml
{
	/// <summary>
	/// Provides methods to generate the data from the export source in XML format.
	/// </summary>
	public class XmlExport : ExportBase<XmlOptions>
	{
		#region Private Fields

		private TextWriter writer;
		private XmlTextWriter xmlWriter;
		private bool isTableOpen;
		/// <summary>
		/// Maps raw column names to valid XML names. It is cleared at each BeginExport and filled
		/// as names are first seen.
		/// </summary>
		private readonly Dictionary<string, string> elementNamesCache = new Dictionary<string, string>();

		#endregion

		#region Properties

		/// <inheritdoc/>
		protected override bool NeedsTextRepresentation
		{
			get { return true; }
		}

		#endregion

		#region Protected Methods

		/// <inheritdoc/>
		protected override void BeginExport()
		{
			elementNamesCache.Clear();

			if (writer == null)
			{
				writer = DestinationType == ExportDestinationType.Stream ? (TextWriter)Destination : OpenOutputFile((string)Destination);
				xmlWriter = new XmlTextWriter(writer);
				xmlWriter.WriteStartDocument();
			}

			// True when not in single-file mode, or in single-file mode with no Data element open
			// yet, so in single-file mode only the first export writes Data.
			if ((Options.ExportDataIntoSingleFile && !isTableOpen) || !Options.ExportDataIntoSingleFile)
			{
				WriteXmlInfoNode();
				isTableOpen = true;
			}

			WriteTableTag();
		}

		/// <inheritdoc/>
		protected override void RowExport(object[] values)
		{
			xmlWriter.WriteWhitespace("\n");
			// A null TagName falls back to "table", and the enclosing element uses the same name
			// with a "table_" prefix.
			xmlWriter.WriteStartElement(Options.TagName ?? "table");

			for (var i = 0; i < values.Length; i++)
			{
				DataColumnMapping dataColumnMapping = MetaData[MetaData[i]];
				string columnName = GetValidXmlName(MetaData[i].ColumnName);
				var value = ExportHelpers.Format(values[i], Columns.ResolveFormatString(dataColumnMapping),
					CultureInfo, Columns.Options.NullText, Columns.Options.GetTrueText(),
					Columns.Options.GetFalseText(), false, Columns.Options.BinaryEncoding);

				xmlWriter.WriteAttributeString(columnName, value);
			}
			xmlWriter.WriteEndElement();
		}

		/// <inheritdoc/>
		protected override void EndExport()
		{
			// Closes the table element opened in BeginExport whether or not the writer stays open.
			WriteCloseTableTag();
			if (writer != null)
			{
				if (!Options.ExportDataIntoSingleFile ||
					(Options.ExportDataIntoSingleFile && (DestinationSequence & DestinationSequence.Last) != 0))
				{
					WriteXmlClosingNode();
					xmlWriter.Close();
					writer.Close();
					writer = null;
					xmlWriter = null;
					isTableOpen = false;
				}
			}

			base.EndExport();
		}
		#endregion

		#region Private Methods

		private string GetValidXmlName(string name)
		{
			if (elementNamesCache.TryGetValue(name, out var xmlName))
				return xmlName;

			try
			{
				// VerifyName returns a valid name unchanged. An invalid one is escaped by
				// EncodeName instead, so a space becomes _x0020_.
				xmlName = XmlConvert.VerifyName(name);
			}
			catch (XmlException)
			{
				xmlName = XmlConvert.EncodeName(name);
			}
			elementNamesCache.Add(name, xmlName);
			return xmlName;
		}

		private void WriteXmlInfoNode()
		{
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteStartElement("Data");
		}

		private void WriteTableTag()
		{
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteStartElement("table_" + (Options.TagName ?? "table"));
		}

		/// <summary>
		/// This method and WriteXmlClosingNode both call WriteEndElement, which closes whatever
		/// element is innermost, so the order of calls decides which element each one closes.
		/// </summary>
		private void WriteCloseTableTag()
		{
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}

		private void WriteXmlClosingNode()
		{
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}

		private StreamWriter OpenOutputFile(string fileName)
		{
			return OutputStreamWriterHelper.CreateOutputStream(fileName, Options.Encoding, Options.UseCompression, Options.CompressionLevel,
				Options.ArchiveComment, false, Options.EncryptionAlgorithm, Options.Password);
		}
		#endregion
	}
}
