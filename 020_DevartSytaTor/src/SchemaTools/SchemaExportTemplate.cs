using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the SchemaExportTemplate.
/// </summary>
public class SchemaExportTemplate {

	/// <summary>
	/// Gets or sets the type of the provider.
	/// </summary>
	/// <value>The type of the provider.</value>
	public Guid Provider	{ get; set; }

	/// <summary>
	/// Gets or sets the name of the connection.
	/// </summary>
	/// <value>The name of the connection.</value>
	public string ConnectionName {
		get { return _connectionName; }
		set { _connectionName = value; }
	}
	private string _connectionName;

	/// <summary>
	/// Gets or sets the connection string.
	/// </summary>
	/// <value>The connection string.</value>
	public string ConnectionString {
		get { return _connectionString; }
		set { _connectionString = value; }
	}
	private string _connectionString;

	/// <summary>
	/// Gets or sets the name of the database.
	/// </summary>
	/// <value>The name of the database.</value>
	public string Database {
		get { return _database; }
		set { _database = value; }
	}
	private string _database;

	/// <summary>
    /// Gets or sets the output directory.
	/// </summary>
	/// <value>The output directory.</value>
	public string OutputDirectory {
		get { return _outputDirectory; }
		set {
			_outputDirectory = value;
            // The expanded form is recomputed on every set, so %VAR% references resolve against
            // the environment of the moment; null stays null.
            OutputDirectoryExpanded = _outputDirectory == null ? null : Environment.ExpandEnvironmentVariables(_outputDirectory);
		}
	}
	private string _outputDirectory;

	/// <summary>
	/// Gets or sets the output directory with expanded environment variables.
	/// </summary>
	/// <value>The output directory expanded.</value>
	public string OutputDirectoryExpanded {
		get { return _outputDirectoryExpanded; }
		set { _outputDirectoryExpanded = value; }
	}
	private string _outputDirectoryExpanded;

	/// <summary>
    /// Gets or sets the name of the base file.
	/// </summary>
	/// <value>The name of the base file.</value>
	public string BaseFileName {
		get { return _baseFileName; }
		set { _baseFileName = value; }
	}
	private string _baseFileName;

	/// <summary>
    /// Gets or sets the database objects.
	/// </summary>
	/// <value>The database objects.</value>
	public IDictionary<string, IList<string>> DatabaseObjects {
		get { return _databaseObjects; }
		set { _databaseObjects = value; }
	}
	private IDictionary<string, IList<string>> _databaseObjects;

	/// <summary>
    /// Gets or sets a value indicating whether export all is enabled.
	/// </summary>
	/// <value> <c>true</c> if [export all]; otherwise, <c>false</c>.</value>
	public bool ExportAll {
		// A null object map is the only thing that means "export everything"; setting ExportAll to
		// false does nothing.
		get { return _databaseObjects == null; }
		// Assigning false cannot leave export-all mode; assign DatabaseObjects instead.
		set { if (value) _databaseObjects = null; }
	}

	/// <summary>
    /// Gets or sets the options.
	/// </summary>
	/// <value>The options.</value>
	public IOptionGroup Options {
		get { return _options; }
		set { _options = value; }
	}
	private IOptionGroup _options;

	/// <summary>
    /// Gets or sets the date of the last use.
	/// </summary>
	/// <value>The date of the last use.</value>
	public DateTime LastUsedDate {
		get { return _lastUsedDate; }
		set { _lastUsedDate = value; }
	}
	private DateTime _lastUsedDate;

	/// <summary>
    /// Gets or sets a value indicating whether to append timestamp.
	/// </summary>
	/// <value><c>true</c> if to append timestamp; otherwise, <c>false</c>.</value>
	public Boolean AppendTimestamp {
		get { return _appendTimestamp; }
		set { _appendTimestamp = value; }
	}
	private Boolean _appendTimestamp;

	/// <summary>
	/// Gets or sets the compression information.
	/// </summary>
	/// <value>The compression information.</value>
	public CompressionInfo CompressionInfo {
		get {
            // Built lazily, so callers and SaveToXml never see a null CompressionInfo.
            if (_compressionInfo == null)
                _compressionInfo = new CompressionInfo();
            return _compressionInfo;
        }
        set { _compressionInfo = value; }
    }
    private CompressionInfo _compressionInfo;

	/// <summary>
    /// Gets or sets the mode.
	/// </summary>
	/// <value>The mode.</value>
	public SchemaExportMode Mode {
		get { return _mode; }
		set { _mode = value; }
	}
	/// <summary>
	/// Defaults to All, which LoadFromXml also uses when the stored mode name cannot be parsed.
	/// </summary>
	private SchemaExportMode _mode = SchemaExportMode.All;

	/// <summary>
    /// Gets or sets the maximum days.
	/// </summary>
	/// <value>The maximum days.</value>
	public int MaxDays {
		get { return _maxDays; }
		set { _maxDays = value; }
	}
	private int _maxDays;

	/// <summary>
    /// Gets or sets the maximum files count.
	/// </summary>
	/// <value>The maximum files count.</value>
	public int MaxFilesCount {
		get { return _maxFilesCount; }
		set { _maxFilesCount = value; }
	}
	private int _maxFilesCount;

	/// <summary>
    /// Saves as XML.
	/// </summary>
	/// <param name="writer">The writer.</param>
	public void SaveToXml (XmlTextWriter writer) {
        // Written as the FormatVersion attribute; LoadFromXml reads it back, and a missing
        // attribute counts as version 0.
        const int FormatVersion = 1;

        writer.WriteStartDocument();
        writer.WriteComment(" Devart (www.devart.example), export template file");
        writer.WriteComment(" Modifying this generated file will probably render it invalid ");

        writer.WriteStartElement("ExportTemplate");

        writer.WriteAttributeString("FormatVersion", FormatVersion.ToString(CultureInfo.InvariantCulture));
        writer.WriteStartElement("LastSuccessfullDate");
        // The sortable pattern with invariant culture gives output such as 2020-01-31T13:45:00,
        // which LoadFromXml parses back under the invariant culture.
        writer.WriteString(LastUsedDate.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
        writer.WriteEndElement();

        writer.WriteStartElement("Provider");
        writer.WriteString(Provider.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("ConnectionName");
        writer.WriteString(ConnectionName);
        writer.WriteEndElement();

        writer.WriteStartElement("ConnectionString");
        writer.WriteString(ConnectionString);
        writer.WriteEndElement();

        writer.WriteStartElement("Database");
        writer.WriteString(Database);
        writer.WriteEndElement();

        writer.WriteStartElement("OutputDirectory");
        writer.WriteString(OutputDirectory);
        writer.WriteEndElement();

        writer.WriteStartElement("BaseFileName");
        writer.WriteString(BaseFileName);
        writer.WriteEndElement();

        writer.WriteStartElement("Mode");
        writer.WriteString(Mode.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("AppendTimestamp");
        writer.WriteString(AppendTimestamp.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();

        writer.WriteStartElement("MaxDays");
        writer.WriteString(MaxDays.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();

        writer.WriteStartElement("MaxFilesCount");
        writer.WriteString(MaxFilesCount.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();

        // Compression settings are written as their own child element, which LoadFromXml hands to
        // CompressionInfo when it meets "Compression".
        CompressionInfo.SaveToXml(writer);

        WriteDatabaseObjects(writer);

        writer.WriteStartElement("Options");
        // Options must be set before saving; this getter has no lazy default.
        Options.Save(writer);
        writer.WriteEndElement();	// Options

        writer.WriteEndElement();	// ExportTemplate

        writer.WriteEndDocument();
	}

	/// <summary>
	/// Writes the database objects.
	/// </summary>
	/// <param name="writer">The writer.</param>
	private void WriteDatabaseObjects (XmlTextWriter writer) {
		writer.WriteStartElement("DatabaseObjects");
        // In export-all mode an empty DatabaseObjects element is written, and loading an empty
        // element turns export-all back on.
        if (!ExportAll) {
            foreach (string objType in DatabaseObjects.Keys) {
                var dbObjects = DatabaseObjects[objType]; 
                writer.WriteStartElement("DatabaseObjectType");
                writer.WriteAttributeString("ObjectType", objType);
                foreach (string s in dbObjects) {
                    writer.WriteStartElement("DatabaseObject");
                    writer.WriteString(s);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
	}

	/// <summary>
	/// Loads the xml.
	/// </summary>
	/// <param name="fileName">Name of the file.</param>
	/// <param name="reader">The reader.</param>
	/// <exception cref="MessageException">Thrown when the input is not a valid export template file.</exception>
	public void LoadFromXml (string fileName, XmlTextReader reader) {
        int formatVer = 0;

        reader.MoveToContent();
		// ExportTemplate
		if (reader.Name != "ExportTemplate")
			ThrowInvalidProjectMessageException(fileName, reader, "ExportTemplate", reader.Name);
		// FormatVersion is read but no branch below uses it; int.Parse throws FormatException on a
		// non-number, and LoadFromFile reports that.
		string version = reader.GetAttribute("FormatVersion");
        if (!string.IsNullOrEmpty(version))
            formatVer = int.Parse(version, NumberStyles.Integer);
        else
            formatVer = 0;

		while (reader.Read()) {
			// Empty elements are skipped, so a field saved as an empty string loads back as the
			// value it had before, not as an empty string.
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                switch (reader.Name) {
                    case "LastSuccessfullDate":
                        // A date that does not parse leaves LastUsedDate at DateTime.MinValue and
                        // does not fail the load.
                        reader.Read(); LastUsedDate = DateTime.MinValue; DateTime lastDate;
                        if (DateTime.TryParse(reader.Value,
                            DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out lastDate))
                            LastUsedDate = lastDate;
                        break;
                    case "Provider":
                        reader.Read();
                        // A malformed GUID throws FormatException, which LoadFromFile turns into
                        // an invalid-file message.
                        this.Provider = new Guid(reader.Value);
                        break;
                    case "ConnectionName":
                        reader.Read();
                        ConnectionName = reader.Value;
                        break;
                    case "ConnectionString":
                        reader.Read();
                        ConnectionString = reader.Value;
                        break;
                    case "Database":
                        reader.Read();
                        Database = reader.Value;
                        break;
                    case "OutputDirectory":
                        reader.Read();
                        OutputDirectory = reader.Value;
                        break;
                    case "BaseFileName":
                        reader.Read();
                        BaseFileName = reader.Value;
                        break;
                    case "DatabaseObjects":
                        ReadDatabaseObjects(reader);
                        break;
                    case "Options":
                        // Options must be set before loading; Load reads the group from the node
                        // after the Options start tag.
                        reader.Read();
                        Options.Load(reader);
                        break;
                    case "AppendTimestamp":
                        reader.Read();
                        Boolean appendvalue;
                        if (Boolean.TryParse(reader.Value, out appendvalue))
                            AppendTimestamp = appendvalue;
                        else
                            AppendTimestamp = false;
                        break;
                    case "Mode":
                        reader.Read();
                        try {
                            Mode = (SchemaExportMode)Enum.Parse(Mode.GetType(), reader.Value);
                        } catch (ArgumentException) {
                            Mode = SchemaExportMode.All;
                        }
                        break;
                    case "MaxDays":
                        reader.Read();
                        int maxDays;
                        // NumberStyles.None rejects signs and whitespace, so "-1" or " 5" falls
                        // back to 0.
                        if (int.TryParse(reader.Value, NumberStyles.None, CultureInfo.InvariantCulture, out maxDays))
                            MaxDays = maxDays;
                        else
                            MaxDays = 0;
                        break;
                    case "MaxFilesCount":
                        reader.Read();
                        int maxFilesCount;
                        if (int.TryParse(reader.Value, NumberStyles.None, CultureInfo.InvariantCulture, out maxFilesCount))
                            MaxFilesCount = maxFilesCount;
                        else
                            MaxFilesCount = 0;
                        break;
                    case "Compression":
                        // Unlike the other cases there is no Read here;
                        // CompressionInfo.LoadFromXml starts on the Compression start tag itself.
                        this.CompressionInfo.LoadFromXml(reader);
                        break;
                }
		}
	}
	
	/// <summary>
    /// Loads the from file.
	/// </summary>
	/// <param name="fileName">Name of the file.</param>
	/// <exception cref="MessageException">Thrown when the selected file contains incorrect export project.</exception>
	public void LoadFromFile (string fileName) {
        XmlTextReader reader = null;
        Exception newEx = null;
        try {
            // The StreamReader throws IOException or UnauthorizedAccessException for missing or
            // locked files, and those are rethrown with the original message.
            reader = new XmlTextReader(new StreamReader(fileName));
            // A null resolver stops the reader fetching external DTDs or entities named in the
            // file.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            LoadFromXml (fileName, reader);
        } catch (UnauthorizedAccessException ex) {
            throw new MessageException(ex.Message, ex);
        } catch (IOException ex) {
            throw new MessageException(ex.Message, ex);
        } catch (XmlException ex) {
            // Parse errors are kept and rethrown after finally so the message can include the
            // reader's line number.
            newEx = ex;
        } catch (ArgumentNullException ex) {
            newEx = ex;
        } catch (ArgumentException ex) {
            newEx = ex;
        } catch (InvalidOperationException ex) {
            newEx = ex;
        } catch (FormatException ex) {
            newEx = ex;
        } finally {
            if (reader != null)
                reader.Close();
        }
        if (newEx != null) {
            // Reader is non-null once constructed, so the reported line is where parsing stopped;
            // it is 0 only when the reader was never created.
            throw new MessageException(string.Format(CultureInfo.CurrentCulture,
                DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber,
                newEx.Message));
        }
	}

	/// <summary>
	/// Reads the database objects.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadDatabaseObjects (XmlTextReader reader) {
        IDictionary<string, IList<string>> objects = new Dictionary<string, IList<string>>();
		// check empty element
		while (true) {
			// Stops on the closing tag, or at once when DatabaseObjects is written as an empty
			// element.
			if (reader.Name == "DatabaseObjects" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)) {
                break;
            }
			if (reader.Name == "DatabaseObjectType")
                ReadDatabaseObjectType(reader, objects);
		    if (!reader.Read())
		        break;
		}
        // No object types loaded means export all.
        if (objects.Count == 0)
            ExportAll = true;
        else
            DatabaseObjects = objects;
    }
    private void ReadDatabaseObjectType(XmlTextReader reader, IDictionary<string, IList<string>> objects) {
        string strObjType = reader.GetAttribute("ObjectType");
        var objNamesList = new List<string>();
        // A repeated ObjectType, or a missing one (null key), makes Dictionary.Add throw
        // ArgumentException, which LoadFromFile reports.
        objects.Add(strObjType, objNamesList);
        while (true) {
            if (reader.Name == "DatabaseObjectType") {
                if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement) {
                    break;
                }
            }
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "DatabaseObject") {
                reader.Read();
                var strObjName = reader.Value;
                // Empty object names are dropped.
                if (!string.IsNullOrEmpty(strObjName))
                    objNamesList.Add(strObjName);
            }
            if (!reader.Read())
                break;
        }
    }

	/// <summary>
	/// Throws the invalid project message exception.
	/// </summary>
	/// <param name="fileName">Name of the file.</param>
	/// <param name="reader">The reader.</param>
	/// <param name="expectedTag">The expected tag's name.</param>
	/// <param name="gotTag">The opened tag's name.</param>
	/// <exception cref="MessageException">Thrown when the input is not a valid export template file.</exception>
	private static void ThrowInvalidProjectMessageException (string fileName, XmlTextReader reader, string expectedTag, string gotTag) {
		// Reports the file, the current line, and the tag expected versus the tag found.
		throw new MessageException(string.Format(
			CultureInfo.CurrentCulture, ProviderSR.InvalidBackupProject, fileName, reader.LineNumber, expectedTag, gotTag));
	}
}
