/*
 * Holds the column mappings for one exported table as a list, together with lazily created mapping
 * options and a list of unmapped not-null columns. SaveToXml writes a MappingCollection element
 * holding the options, the mappings and, when any exist, the unmapped columns. LoadFromXml reads
 * the same element names back into a new map. Lookups by source column name and format-string
 * resolution work against the list contents.
 */
using System.Collections.Generic;

namespace Devart.SytaTor.DataExport
{
	/// <summary>
	/// Represents the current map between table columns and columns in output data.
	/// </summary>
	public class DataExportTableMap : List<DataColumnMapping>
	{
		#region Constants

		/// <summary>
		/// Name of the outer element written by SaveToXml.
		/// </summary>
		public const string MappingCollectionTag = "MappingCollection";

		#endregion

		#region Fields

		private DataColumnMappingOptions _options;
		private FileFormats _fileFormat;
		/// <summary>
		/// Created on first access through UnmappedNotNullColumns, so it is never null for callers.
		/// </summary>
		private List<DataExportColumnInfo> _notMappedColumns;

		#endregion

		#region Ctors

		public DataExportTableMap()
		{
		}

		/// <summary>
		/// Initializes new instance of the <see cref="DataExportTableMap"/> class.
		/// </summary>
		/// <param name="fileFormat">The format of the file.</param>
		public DataExportTableMap(FileFormats fileFormat)
		{
			_fileFormat = fileFormat;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the options.
		/// </summary>
		/// <value>The options.</value>
		public DataColumnMappingOptions Options
		{
			get
			{
				if (_options == null)
					_options = new DataColumnMappingOptions();
				return _options;
			}
		}

		/// <summary>
		/// Gets the DataColumnMapping from DataExportTableMap by column name.
		/// </summary>
		public DataColumnMapping this[string columnName]
		{
			get
			{
				// A linear search with case-sensitive ordinal comparison; it returns the first
				// match, or null when no mapping has that source column.
				for (int i = 0; i < Count; i++)
				{
					DataColumnMapping mapping = this[i];
					if (mapping.SourceColumnName == columnName)
						return mapping;
				}
				return null;
			}
		}

		public IList<DataExportColumnInfo> UnmappedNotNullColumns
		{
			get
			{
				if (_notMappedColumns == null) 
					_notMappedColumns = new List<DataExportColumnInfo>();
				
				return _notMappedColumns;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns format string depending on column type and current format settings.
		/// </summary>
		internal string ResolveFormatString(DataColumnMapping columnMapping)
		{
			if (columnMapping != null)
			{
				// An explicit format string always wins. Otherwise the alias decides, and an
				// unknown alias returns null. For example, an empty FormatString with the alias
				// "FormatBool" returns Options.BooleanFormat.
				if (string.IsNullOrEmpty(columnMapping.FormatString))
				{
					switch (columnMapping.FormatStringAlias)
					{
						case "FormatBool":
							return Options.BooleanFormat;
						case "FormatString":
							return null;
						case "FormatHexString":
							return "FormatHexString";
					}
				}
				else
				{
					return columnMapping.FormatString;
				}
			}
			return null;
		}

		#endregion

		#region Serialization

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
			writer.WriteStartElement(MappingCollectionTag);
			writer.WriteStartElement("ColumnMappingOptions");
			Options.Save(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("ColumnMappings");
			foreach (DataColumnMapping columnMapping in this)
			{
				writer.WriteStartElement("ColumnMapping");
				columnMapping.Save(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			// Written after the mappings and before the outer end tag; the helper writes nothing
			// when there are no mappings or no unmapped columns.
			SaveUnmappedToXml(writer, this);

			writer.WriteEndElement();
	    }

		public static DataExportTableMap LoadFromXml(System.Xml.XmlReader reader, Devart.SytaTor.FileFormats fileFormat, string version)
		{
			DataExportTableMap tableMap = new DataExportTableMap(fileFormat);

			while (reader.Read())
			{
				// Empty elements carry no content to load, so they are skipped.
				if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement)
				{
					switch (reader.Name)
					{
						case "ColumnMappingOptions":
							// Moves off the options start element so that Options.Load begins at
							// its content.
							reader.Read();
							tableMap.Options.Load(reader);
							break;

						case "ColumnMappings":
							using (System.Xml.XmlReader sr = reader.ReadSubtree())
							{
								// Positions the subtree reader on ColumnMappings itself, so the
								// loop below visits its children.
								sr.Read();
								while (sr.Read())
								{
									if ((sr.NodeType == System.Xml.XmlNodeType.Element) && (!sr.IsEmptyElement))
									{
										using (System.Xml.XmlReader mappingReader = sr.ReadSubtree())
										{
											mappingReader.Read(); // Read current element

											// The XML file format needs its own mapping type.
											DataColumnMapping columnMapping = (fileFormat == Devart.SytaTor.FileFormats.Xml ? new XmlDataColumnMapping() : new DataColumnMapping());
											// The version strings are compared ordinally,
											// character by character. For example, "2.4" takes the
											// first path, while "2.3" and "2.2" take the older
											// LoadFromXml path.
											if (string.CompareOrdinal(version, "2.3") > 0)
											{
												// Advances the outer subtree reader past the
												// ColumnMapping start tag, so that Load reads the
												// element's content.
												sr.Read();
												columnMapping.Load(sr);
											}
											else
											{
												columnMapping.LoadFromXml(mappingReader);
											}
											tableMap.Add(columnMapping);
										}
									}
								}
							}
							break;
							
						case "ColumnsUnmapped":
							using (System.Xml.XmlReader sr = reader.ReadSubtree())
							{
								sr.Read();
								LoadUnmapped(sr, tableMap.UnmappedNotNullColumns);
							}
							break;
					}
				}
			}
			return tableMap;
		}

		/// <summary>
		/// This hides List.Clear rather than overriding it, so calling Clear through a
		/// List&lt;DataColumnMapping&gt; reference leaves the unmapped columns in place.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
			if (_notMappedColumns != null)
				_notMappedColumns.Clear();
		}

		#region Private Helpers (unmapped not nullable columns XML loading-saving)

		private static void SaveUnmappedToXml(System.Xml.XmlTextWriter writer, DataExportTableMap tableMap)
		{
			if (tableMap == null || tableMap.Count == 0 || tableMap.UnmappedNotNullColumns.Count == 0)
				return;

			writer.WriteStartElement("ColumnsUnmapped");
			foreach (var columnInfo in tableMap.UnmappedNotNullColumns)
				SaveUnmappedToXml(writer, columnInfo);
			
			writer.WriteEndElement();
		}

		private static void SaveUnmappedToXml(System.Xml.XmlTextWriter writer, DataExportColumnInfo columnInfo)
		{
			writer.WriteStartElement("ColumnUnmapped");

			columnInfo.Save(writer);

			writer.WriteEndElement();
		}

		private static void LoadUnmapped(System.Xml.XmlReader reader, IList<DataExportColumnInfo> columns)
		{
			// The target list is emptied first, so a load replaces earlier entries even if the
			// reader is not on ColumnsUnmapped.
			columns.Clear();
			if (reader.Name != "ColumnsUnmapped") return;
			reader.Read(); 

			// Reads consecutive ColumnUnmapped elements and stops at the first element with any
			// other name.
			while (LoadUnmappedColumn(reader, columns)) { }
			reader.Read(); 
		}

		private static bool LoadUnmappedColumn(System.Xml.XmlReader reader, IList<DataExportColumnInfo> columns)
		{
			if (reader.Name != "ColumnUnmapped") { return false; }

            // Steps into the element content, loads the column, and then reads past the content so
            // the next sibling can be tested.
            reader.Read(); 
			DataExportColumnInfo col = new DataExportColumnInfo();
            col.Load(reader);
			
            reader.Read();
			columns.Add(col);
			return true;
		}

		#endregion

		#endregion
	}
}
