using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Devart.SytaTor.DataImport;
using Devart.Shell.Common;

namespace DataImportWizards
{
	/// <summary>
	/// Represents a json file reader internal implementation.
	/// </summary>
	internal class JsonFileReader : FileReader
	{
		private string _fileName;
		private Encoding _codePage;
		private string[] _columnNames;
		private RecordItem[] _buffer;
		private StreamReader _sr;
		private JsonTextReader _jsonTextReader;
		private bool _hasDocument;

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonFileReader"/> class.
		/// </summary>
		/// <param name="options">The options.</param>
		public JsonFileReader(JsonImportOptions options)
			: base(options)
		{
			_fileName = options.FileName;
			_codePage = options.Encoding;
			InitJsonTextReader();
		}

		/// <summary>
		/// Populates a <see cref="T:System.Data.DataTable"/> with the column schema information for this <see cref="DataImportWizards.JsonFileReader">JsonFileReader</see>.
		/// </summary>
		/// <param name="table"></param>
		protected override void FillSchemaTable(DataTable table)
		{
			FillTable(table);
		}

		protected override bool ReadInternal()
		{
			if (!IsReady())
			{
				return false;
			}

			// Every row has the width of the first object. A later object with more properties
			// than that causes an index error in Read, which is thrown as invalid data.
			var length = GetColumnNames().Length;
			var row = new string[length];
			if (!Read(row))
			{
				return false;
			}
			for (var i = 0; i < length; i++)
			{
				_buffer[i] = new RecordItem {String = row[i]};
			}

			Buffer = _buffer;
			return true;
		}

		protected override void CloseInternal()
		{
			if (_jsonTextReader != null)
				_jsonTextReader.Close();
			if (_sr != null)
				_sr.Close();
			base.CloseInternal();
		}

		protected override void BuildSchemaTableColumns(DataTable table)
		{
			base.BuildSchemaTableColumns(table);
		}

		/// <summary>
		/// Gets the column names.
		/// </summary>
		/// <returns></returns>
		public string[] GetColumnNames()
		{
			return _columnNames ?? new string[0];
		}

		/// <summary>
		/// Determines whether this instance has document.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance has document; otherwise, <c>false</c>.
		/// </returns>
		public bool IsReady()
		{
			return _hasDocument;
		}

		/// <summary>
		/// Reads the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public bool Read(string[] data)
		{
			if (!_hasDocument)
				return false;

			try
			{
				// Properties are matched to columns by position, not by name. If an object lists
				// its keys in another order, values land under the wrong columns.
				var next = JObject.Load(_jsonTextReader);
				var i = 0;

				foreach (var p in next.Properties())
				{
					string value ;
					// Nested objects and arrays are flattened into one comma-joined string of
					// their scalar property values. Bare array items that are not property values
					// are left out.
					if (p.Value.Type == JTokenType.Object || p.Value.Type == JTokenType. Array)
					{
						JContainer children;
						switch (p.Value.Type)
						{
							case JTokenType.Object:
								children = JObject.Parse(p.Value.ToString());
								break;
							case JTokenType.Array:
								children = JArray.Parse(p.Value.ToString());
								break;
							default:
								throw new Exception(string.Format("Not implemented statement in the class {0}", typeof(JsonFileReader).Name));
						}

						var list = children.DescendantsAndSelf()
							.OfType<JProperty>()
							.Where(jp => jp.Value is JValue)
							.ToList();
						
						// Values whose text is empty are dropped from the joined list. For
						// example, {"a":1,"b":"","c":2} becomes "1,2".
						value = string.Join(",", list.Select(jp => jp.Value).Where(v => !string.IsNullOrEmpty(v.ToString())));
					}
					else
						value = p.Value.ToString();

					data[i] = value;
					i++;
				}
			}
			catch (Exception ex)
			{
				string message = string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message);
				_hasDocument = false;

				Tracer.WriteErrorLine(message);

				throw new InvalidDataException(message, ex);
			}

			// Moves past the EndObject of the current element. Anything other than a following
			// StartObject, including the closing bracket of the array, marks the document as
			// finished.
			_jsonTextReader.Read();
			
			if (_jsonTextReader.TokenType != JsonToken.StartObject)
			{
				_hasDocument = false;
			}
			
			return true;
		}

		/// <summary>
		/// Opens the source.
		/// </summary>
		private void InitJsonTextReader()
		{
			var sr = GetSource(_fileName, _codePage);
			// Column names come from a first pass over the file; the reader is then closed and the
			// file is opened again, so row reading starts at the beginning.
			if (sr != null)
			{
				_columnNames = GetColumnNames(sr);
				sr.Close();

				// One buffer is shared by every row, so each ReadInternal call replaces the items
				// of the previous row.
				_buffer = new RecordItem[_columnNames.Length];
				_sr = GetSource(_fileName, _codePage);
				_jsonTextReader = new JsonTextReader(_sr);
				// After this call the reader sits on the first object's StartObject, which is
				// where JObject.Load in Read expects to start.
				_hasDocument = FindDocument(_jsonTextReader);
			}
			else
			{
				_hasDocument = false;
				_columnNames = new string[0];
			}
		}

		/// <summary>
		/// Fills the table.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <exception cref="ArgumentNullException">table</exception>
		private void FillTable(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			var columns = GetColumnNames();
			for (var i = 0; i < columns.Length; i++)
			{
				var row = table.NewRow();

				var columnName = columns[i].Trim();

				row[SchemaTableColumn.ColumnName] = columnName;
				row[SchemaTableColumn.ColumnOrdinal] = i;
				row[SchemaTableColumn.ColumnSize] = 0;
				row[SchemaTableColumn.DataType] = typeof(string);
				row[SchemaTableColumn.AllowDBNull] = true;

				try
				{
					row[SchemaTableColumn.BaseTableName] = Path.GetFileNameWithoutExtension(_fileName);
				}
				catch (ArgumentException)
				{
					row[SchemaTableColumn.BaseTableName] = string.Empty;
				}

				row[SchemaTableColumn.BaseColumnName] = columnName;
				table.Rows.Add(row);
			}

			table.AcceptChanges();
		}

		/// <summary>
		/// Gets a source.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="encoding">The encoding.</param>
		/// <returns></returns>
		private StreamReader GetSource(string fileName, Encoding encoding)
		{
			if (string.IsNullOrEmpty(fileName))
				return null;

			FileStream stream = null;
			StreamReader reader = null;

			try
			{
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				reader = new StreamReader(stream, encoding);
				return reader;
			}
			catch (Exception ex)
			{
				if (reader != null)
					reader.Close();
				if (stream != null)
					stream.Close();

				Tracer.WriteException(ex);
				return null;
			}
		}

		/// <summary>
		/// Finds the document.
		/// </summary>
		/// <param name="jtr">The json text reader.</param>
		/// <returns></returns>
		private bool FindDocument(JsonTextReader jtr)
		{
			try
			{
				jtr.Read();
				// This checks the field rather than jtr; both refer to the same reader when called
				// from InitJsonTextReader.
				if (_jsonTextReader.TokenType != JsonToken.StartArray)
					return false;

				jtr.Read();

				if (jtr.TokenType != JsonToken.StartObject)
					return false;
			}
			catch (Exception ex)
			{
				Tracer.WriteErrorLine(string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message));
				Tracer.WriteException(ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the column names.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		private string[] GetColumnNames(StreamReader source)
		{
			try
			{
				using (var reader = new JsonTextReader(source))
				{
					while (reader.Read())
					{
						if (reader.TokenType == JsonToken.StartArray)
						{
							reader.Read();
							if (reader.TokenType == JsonToken.StartObject)
							{
								var jsonProperties = JObject.Load(reader);
								var pair = new string[jsonProperties.Properties().Count()];
								var index = 0;
								foreach (var p in jsonProperties.Properties())
								{
									pair[index] = p.Name;
									index++;
								}

								return pair;
							}
							return new string[0];
						}
						return new string[0];
					}
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteErrorLine(string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message));
				Tracer.WriteException(ex);
			}

			return new string[0];
		}
	}
}
