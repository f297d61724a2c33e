/*
 * Reads a JSON file whose top level is an array of objects as rows of string columns. The file is
 * opened twice: a first pass takes column names from the first object's properties, then a second
 * reader stays positioned on that object for streaming. Each ReadInternal call loads one object,
 * flattens its properties to strings by position and hands them to Buffer. Reading stops when the
 * next token is not an object or the JSON fails to parse.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Devart.SytaTor.DataImport
{
	#region JsonFileReader

	internal class JsonFileReader : FileReader
	{
		string fileName;
		Encoding encoding;
		string[] fields;
		private RecordItem[] data;

		StreamReader fileStream;
		private JsonTextReader jsonreader;

		/// <summary>
		/// True while the reader sits on a StartObject that has not been loaded yet.
		/// </summary>
		bool hasData;

		public JsonFileReader(JsonImportOptions options)
			: base(options)
		{
			fileName = options.FileName;
			encoding = options.Encoding;
			InitializeJsonReader();
		}

		public string[] FieldNames
		{
			get { return fields ?? new string[0]; }
		}

		public bool CanReadNext
		{
			get { return hasData; }
		}

		public bool Read(string[] data)
		{
			if (hasData == false)
				return false;

			try
			{
				JObject jsz = JObject.Load(jsonreader);

				int counter = 0;
				foreach (JProperty pair in jsz.Properties())
				{
					string value;
					// Nested values keep only descendant properties holding primitives and drop
					// empty ones: {"city":"Oslo","zip":"","geo":{"lat":1}} becomes "Oslo,1", while
					// [1,2] has no properties and yields an empty string.
					if (pair.Value.Type == JTokenType.Array || pair.Value.Type == JTokenType.Object)
					{
						JContainer child;
						switch (pair.Value.Type)
						{
							case JTokenType.Object:
								child = JObject.Parse(pair.Value.ToString());
								break;
							case JTokenType.Array:
								child = JArray.Parse(pair.Value.ToString());
								break;
							default:
								throw new Exception($"Not implemented statement in the class {typeof(JsonFileReader).Name}");
						}

						var props = child.DescendantsAndSelf().OfType<JProperty>().Where(p => p.Value is JValue).ToList();

						value = string.Join(",", props.Select(p => p.Value).Where(v => !string.IsNullOrEmpty(v.ToString())));
					}
					else
					{
						value = pair.Value.ToString();
					}

					// Values are matched by position, not by name. An object with more properties
					// than the first one overruns the array, which lands in the catch and ends
					// reading.
					data[counter] = value;
					counter++;
				}
			}
			catch (Exception ex)
			{
				string err = string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message);
				hasData = false;

				Devart.Shell.Common.Tracer.WriteErrorLine(err);

				return false;
			}

			// Steps past the EndObject; anything other than another StartObject, such as the
			// closing EndArray, makes this row the last.
			jsonreader.Read();

			if (jsonreader.TokenType != JsonToken.StartObject)
				hasData = false;

			return true;
		}

		protected override void FillSchemaTable(DataTable table)
		{
			FillParsedSchemaTable(table);
		}

		protected override bool ReadInternal()
		{
			if (!CanReadNext)
				return false;

			// Row width is fixed by the first object; an object with fewer properties leaves the
			// trailing entries null.
			int fieldCount = FieldNames.Length;

			string[] rawData = new string[fieldCount];
			if (!Read(rawData))
				return false;

			for (int i = 0; i < fieldCount; ++i)
			{
				data[i] = new RecordItem();
				data[i].String = rawData[i];
			}
			Buffer = data;
			return true;
		}

		protected override void CloseInternal()
		{
			if (jsonreader != null)
				jsonreader.Close();

			if (fileStream != null)
				fileStream.Close();

			base.CloseInternal();
		}

		protected override void BuildSchemaTableColumns(DataTable schemaTable)
		{
			base.BuildSchemaTableColumns(schemaTable);

		}

		void InitializeJsonReader()
		{
			// The name-collecting reader is closed, so the streaming reader below starts again
			// from the beginning of the file.
			StreamReader streamreader = CreateStreamReader(fileName, encoding);
			if (streamreader != null)
			{
				fields = GetPropertyNames(streamreader);
				streamreader.Close();

				data = new RecordItem[fields.Length];

				fileStream = CreateStreamReader(fileName, encoding);

				jsonreader = new JsonTextReader(fileStream);
				// Leaves jsonreader on the first object's StartObject, where Read expects it; "[]"
				// or a top-level object gives no rows.
				hasData = MoveToArrayStart(jsonreader);
			}
			else
			{
				// data stays null here, but it is never touched because hasData is false.
				hasData = false;
				fields = new string[0];
			}
		}

		void FillParsedSchemaTable(DataTable table)
		{
			if (table == null)
				throw new ArgumentNullException(nameof(table));

			string[] names = FieldNames;
			int i;

			for (i = 0; i < names.Length; i++)
			{
				var row = table.NewRow();
				string name = names[i].Trim();
				row[SchemaTableColumn.ColumnName] = name;
				row[SchemaTableColumn.ColumnOrdinal] = i;
				row[SchemaTableColumn.ColumnSize] = 0;
				row[SchemaTableColumn.DataType] = typeof(string);
				row[SchemaTableColumn.AllowDBNull] = true;
				// GetFileNameWithoutExtension can throw ArgumentException for invalid path
				// strings; the base table name is then empty.
				try
				{
					row[SchemaTableColumn.BaseTableName] = Path.GetFileNameWithoutExtension(fileName);
				}
				catch (ArgumentException)
				{
					row[SchemaTableColumn.BaseTableName] = string.Empty;
				}
				row[SchemaTableColumn.BaseColumnName] = name;

				table.Rows.Add(row);
			}
			table.AcceptChanges();
		}

		private StreamReader CreateStreamReader(string fileName, Encoding encoding)
		{
			// Returns null for an empty name or any open failure, after tracing it; the caller
			// owns the returned reader.
			if (string.IsNullOrEmpty(fileName))
				return null;

			FileStream filestream = null;
			StreamReader reader = null;
			try
			{
				filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				reader = new StreamReader(filestream, encoding);

				return reader;
			}
			catch (Exception ex)
			{
				if (reader != null)
					reader.Close();

				if (filestream != null)
					filestream.Close();

				Devart.Shell.Common.Tracer.WriteException(ex);
				return null;
			}
		}

		private bool MoveToArrayStart(JsonTextReader jsonreader)
		{
			try
			{
				jsonreader.Read();
				if (jsonreader.TokenType != JsonToken.StartArray)
					return false;

				jsonreader.Read();
				if (jsonreader.TokenType != JsonToken.StartObject)
					return false;
			}
			catch (Exception ex)
			{

				Devart.Shell.Common.Tracer.WriteErrorLine(string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message));
				Devart.Shell.Common.Tracer.WriteException(ex);

				return false;
			}
			return true;
		}

		private string[] GetPropertyNames(StreamReader streamreader)
		{
			try
			{
				using (JsonTextReader reader = new JsonTextReader(streamreader))
				{
					// The loop body returns on its first pass, so only the document's first token
					// is examined: a non-array start gives no columns.
					while (reader.Read())
					{
						if (reader.TokenType == JsonToken.StartArray)
						{
							reader.Read();
							if (reader.TokenType == JsonToken.StartObject)
							{
								// Names come from the first object alone.
								JObject job = JObject.Load(reader);
								string[] names = new string[job.Properties().Count()];
								int counter = 0;
								foreach (JProperty pair in job.Properties())
								{
									names[counter] = pair.Name;
									counter++;
								}

								return names;
							}

							return new string[0];
						}

						return new string[0];
					}
				}
			}
			catch (Exception ex)
			{
				Devart.Shell.Common.Tracer.WriteErrorLine(string.Format("A json doc is incorrect or broken. The following error occurs {0}", ex.Message));
				Devart.Shell.Common.Tracer.WriteException(ex);
			}

			return new string[0];
		}
	}
	#endregion
}
