/*
 * Loads every shared string item from an OpenXmlReader into a dictionary keyed by 0-based
 * position, passes each text through XmlConverter.FromXml, and serves the result through
 * IStringLookup. Reading happens in the constructor and runs the reader to its end. Both count
 * methods return the number of stored strings.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace DataImportWizards {
	internal class OpenXmlSharedStringTable : IStringLookup {
		private Dictionary<int, string> strings;

		public OpenXmlSharedStringTable(OpenXmlReader reader) {
			strings = new Dictionary<int, string>();
			Read(reader);
		}

		#region IStringLookup Members

		public uint GetRowCount() {
			return (uint)strings.Count;
		}

		public uint GetColumnCount() {
			return (uint)strings.Count;
		}


		public Dictionary<int, string> GetNameTable() {
			return strings;
		}

		public void Read(OpenXmlReader reader) {
			int index = 0;
			while (reader.Read()) {
				if (reader.IsStartElement) {
					if (reader.ElementType == typeof(SharedStringItem)) {
						SharedStringItem item = (SharedStringItem)reader.LoadCurrentElement();
						// Text is preferred, then InnerText, then InnerXml. An item where all
						// three are null gets no entry and does not advance index, so the
						// following strings keep consecutive keys.
						if (item.Text != null) {
							strings.Add(index++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(item.Text.Text));	
						}
						else if (item.InnerText != null) {
							strings.Add(index++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(item.InnerText));
						}
						else if (item.InnerXml != null) {
							strings.Add(index++, Devart.SytaTor.DataExport.Xml.XmlConverter.FromXml(item.InnerXml));
						}
					}
				}
			}
		}

		#endregion
	}
}
