namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the SchemaExportReaderItem.
/// </summary>
public struct SchemaExportReaderItem {
	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportReaderItem" /> struct.
	/// </summary>
	/// <param name="itemType">Type of the item.</param>
	/// <param name="text">The text.</param>
	public SchemaExportReaderItem (ReaderItemType itemType, string text = null) {
		// Every field must be assigned in a struct constructor, so the unused ones are set to null
		// or '\0'.
		_itemType = itemType; _text = text;
		_values = null; _table = null; _char = '\0';
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportReaderItem" /> struct.
	/// </summary>
	/// <param name="statement">The statement.</param>
	public SchemaExportReaderItem (string statement) {
		// A bare string makes a Statement item; to make another kind of text item, use the
		// ReaderItemType constructor.
		_itemType = ReaderItemType.Statement; _text = statement;
		_values = null; _table = null; _char = '\0';
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportReaderItem" /> struct.
	/// </summary>
	/// <param name="c">Char.</param>
	public SchemaExportReaderItem (char c) {
		// Char items carry only the character; TextData is null for them.
		_itemType = ReaderItemType.Char; _char = c;
		_text = null; _values = null; _table = null;
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportReaderItem" /> struct.
	/// </summary>
	/// <param name="data">The data.</param>
	public SchemaExportReaderItem (object[] data) {
		// The array is stored as given, so later changes by the caller show through Data.
		_itemType = ReaderItemType.Data; _text = null;
		_values = data; _table = null; _char = '\0';
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportReaderItem" /> struct.
	/// </summary>
	/// <param name="table">The database table.</param>
	/// <param name="validatedName">The name of the validated object.</param>
	public SchemaExportReaderItem (IDbTable table, string validatedName) {
		// For NewTableDataInfo the validated name goes in TextData and the table in Table.
		_itemType = ReaderItemType.NewTableDataInfo; _text = validatedName;
		_values = null; _table = table; _char = '\0';
    }

	/// <summary>
	/// Gets the type of the item.
	/// </summary>
	/// <value>The type of the item.</value>
	public ReaderItemType ItemType {
		get { return _itemType; }
	}
	private ReaderItemType _itemType;

	/// <summary>
	/// Gets the text data.
	/// </summary>
	/// <value>The text data.</value>
	public string TextData {
		get { return _text; }
	}
	private string _text;

	/// <summary>
	/// Gets the char.
	/// </summary>
	/// <value>The char.</value>
	public char Char {
		get { return _char; }
	}
	private char _char;

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <value>The data.</value>
	public object[] Data {
		get { return _values; }
	}
	private object[]	_values;

	/// <summary>
	/// Gets the database table.
	/// </summary>
	/// <value>The database table.</value>
	public IDbTable Table {
		get { return _table; }
	}
	private IDbTable _table;
}
