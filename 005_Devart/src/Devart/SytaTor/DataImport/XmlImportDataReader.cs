/*
 * Reads an XML file as a table in which each element named TableRowTagName is a record, and its
 * attributes and direct child elements' text become string columns. FillTable samples up to 50 row
 * elements to collect distinct attribute and element names into _attributes and _elements.
 * ReadInternal maps values through those lists, so the schema must be filled before rows are read.
 * When no row tag is set, the first element inside the root is used and written back to the
 * options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents an XML file column schema.
	/// </summary>
	public static class XmlSchemaTableColumn
	{
		/// <summary>
		/// The column source node type.
		/// </summary>
		public static readonly string ColumnSourceNodeType = "XmlNodeType";
	}

	/// <summary>
	/// Represents a XML file reader.
	/// </summary>
	public class XmlFileReader : FileReader
	{
		private readonly XmlImportOptions _options;
		private XmlReader _reader;
		/// <summary>
		/// Attribute column names in schema order. This is null when ReadAttributes is off.
		/// </summary>
		private IList<string> _attributes;
		private IList<string> _elements;

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlFileReader"/> class.
		/// </summary>
		/// <param name="options">The options.</param>
		public XmlFileReader(XmlImportOptions options) : base(options)
		{
			_options = options;
		}

		/// <summary>
		/// Populates a <see cref="T:System.Data.DataTable"/> with the column schema information for this <see cref="DataImport.XmlFileReader">XmlFileReader</see>.
		/// </summary>
		/// <param name="table"></param>
		protected override void FillSchemaTable(DataTable table)
		{
			using (var reader = GetReader())
			{
				FillTable(table, reader, _options);
			}
		}

		protected override bool ReadInternal()
		{
			try
			{
				if (_reader == null)
				{
					_reader = GetReader();
					// The first call opens the file and moves to the first row element, and later
					// calls move to the next sibling with the same name.
					if (!_reader.ReadToFollowing(_options.TableRowTagName))
					{
						return false;
					}
				}
				else if (_reader.EOF || _reader.ReadState == ReadState.Error || !_reader.ReadToNextSibling(_options.TableRowTagName))
				{
					return false;
				}
				var buff = new RecordItem[SchemaTable.Rows.Count];
				for (var i = 0; i < buff.Length; i++)
				{
					var item = new RecordItem();
					buff[i] = item;
				}
				// Every cell starts as an empty RecordItem, so values missing from a row stay
				// unset instead of null.
				ProcessSubtree(_reader.ReadSubtree(), buff);
				Buffer = buff;
			}
			catch (XmlException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			return true;
		}

		protected override void CloseInternal()
		{
			if (_reader != null)
			{
				_reader.Close();
			}
			base.CloseInternal();
		}

		protected override void BuildSchemaTableColumns(DataTable table)
		{
			base.BuildSchemaTableColumns(table);

			// Records whether each schema column came from an attribute or an element.
			table.Columns.Add(XmlSchemaTableColumn.ColumnSourceNodeType, typeof(XmlNodeType));
		}

		private static XmlReaderSettings MakeXmlReaderSettings()
		{
			return new XmlReaderSettings
			{
				IgnoreWhitespace = true,
				IgnoreProcessingInstructions = true,
				IgnoreComments = true,
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null,
				CloseInput = true,
				CheckCharacters = false
			};
		}

		private XmlReader GetReader()
		{
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(new FileStream(_options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), _options.Encoding);
			}
			catch (FileNotFoundException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			return XmlReader.Create(sr, MakeXmlReaderSettings());
		}

		/// <summary>
		/// Processes the subtree.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="row">The array of columns.</param>
		private void ProcessSubtree(XmlReader reader, RecordItem[] row)
		{
			var parentElement = default(string);

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						parentElement = reader.Name;
						// Depth 0 is the row element itself, which carries the attributes, and
						// depth-1 elements are the columns. Anything deeper is skipped.
						if (reader.Depth == 0)
						{
							if (_options.ReadAttributes && reader.HasAttributes)
							{
								while (reader.MoveToNextAttribute())
								{
									var index = GetIndexOfElement(reader.Name, _attributes);
									if (index != -1)
									{
										row[index].String = reader.Value;
									}
								}
								reader.MoveToElement();
							}
						}
						else if (reader.Depth > 1)
						{
							reader.Skip();
						}
						break;
					case XmlNodeType.EndElement:
						parentElement = null;
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						// Depth 2 is text directly inside a column element. Element columns follow
						// the attribute columns. For example, with attributes [id] and elements
						// [name], the text of name goes to index 1.
						if (reader.Depth == 2)
						{
							var index = GetIndexOfElement(parentElement, _elements);
							if (index != -1)
							{
								row[index + (_options.ReadAttributes ? _attributes.Count : 0)].String = reader.Value;
							}
						}
						break;
				}
			}
		}

		private void FillTable(DataTable table, XmlReader reader, XmlImportOptions opts)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (opts == null)
			{
				throw new ArgumentNullException("options");
			}

			GetNodes(reader, opts, out _attributes, out _elements);

			if (_options.ReadAttributes)
			{
				AddColumnsToTable(table, opts, _attributes, true);
			}

			AddColumnsToTable(table, opts, _elements, false);
			table.AcceptChanges();
		}

		private static void AddColumnsToTable(DataTable table, XmlImportOptions options, IList<string> columns, bool isAttribute)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				var row = table.NewRow();

				var column = columns[i].Trim();

				row[SchemaTableColumn.ColumnName] = column;
				// Ordinals keep counting from the rows already added, so element columns are
				// numbered after attribute columns.
				row[SchemaTableColumn.ColumnOrdinal] = table.Rows.Count;
				row[SchemaTableColumn.ColumnSize] = 0;
				row[SchemaTableColumn.DataType] = typeof(string);
				row[SchemaTableColumn.AllowDBNull] = true;

				try
				{
					row[SchemaTableColumn.BaseTableName] = Path.GetFileNameWithoutExtension(options.FileName);
				}
				catch (ArgumentException)
				{
					row[SchemaTableColumn.BaseTableName] = string.Empty;
				}

				row[SchemaTableColumn.BaseColumnName] = column;
				row[XmlSchemaTableColumn.ColumnSourceNodeType] = isAttribute ? XmlNodeType.Attribute : XmlNodeType.Element;

				table.Rows.Add(row);
			}
		}

		private static void GetNodes(XmlReader xml, XmlImportOptions opts, out IList<string> attributes, out IList<string> elements)
		{
			attributes = opts.ReadAttributes ? new List<string>() : null;
			elements = new List<string>();
			if (string.IsNullOrEmpty(opts.TableRowTagName))
			{
				xml.MoveToContent();
				if (xml.Read())
				{
					if (xml.NodeType == XmlNodeType.Element)
					{
						opts.TableRowTagName = xml.Name;
					}
				}
			}
			try
			{
				if ((xml.NodeType == XmlNodeType.Element && xml.Name == opts.TableRowTagName) || xml.ReadToFollowing(opts.TableRowTagName))
				{
					for (int i = 1; ; i++)
					{
						ProcessSubtree(xml.ReadSubtree(), opts, attributes, elements);
						if (!xml.ReadToNextSibling(opts.TableRowTagName) || i >= 50)
						{
							break;
						}
					}
				}
			}
			catch (XmlException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
		}

		private static void ProcessSubtree(XmlReader sr, XmlImportOptions options, IList<string> attributes, IList<string> elements)
		{
			while (sr.Read())
			{
				if (sr.NodeType == XmlNodeType.Element)
				{
					if (sr.Depth == 0)
					{
						if (options.ReadAttributes && sr.HasAttributes)
						{
							while (sr.MoveToNextAttribute())
							{
								var name = sr.Name;
								// A name already known as an element is not added as an attribute,
								// and vice versa, so each name yields one column.
								if (GetIndexOfElement(name, attributes) == -1 && GetIndexOfElement(name, elements) == -1)
								{
									attributes.Add(name);
								}
							}
							sr.MoveToElement();
						}
					}
					else if (sr.Depth == 1)
					{
						var name = sr.Name;
						if ((!options.ReadAttributes || GetIndexOfElement(name, attributes) == -1) && GetIndexOfElement(name, elements) == -1)
						{
							elements.Add(name);
						}
					}
					else
					{
						sr.Skip();
					}
				}
			}
		}

		private static int GetIndexOfElement(string element, IList<string> list)
		{
			for (var i = 0; i < list.Count; i++)
			{
				var item = list[i];
				// Matching ignores case, so "Name" and "name" share one column.
				if (string.Compare(element, item, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
