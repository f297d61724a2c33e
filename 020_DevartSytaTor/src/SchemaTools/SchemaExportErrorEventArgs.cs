using System;

namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the SchemaExportErrorEventArgs.
/// </summary>
public class SchemaExportErrorEventArgs : EventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportErrorEventArgs"/> class.
	/// </summary>
	/// <param name="operation">The operation.</param>
	/// <param name="dbObjects">The database objects.</param>
	/// <param name="exception">The exception.</param>
	public SchemaExportErrorEventArgs (string operation, IDbObject[] dbObjects, Exception exception)
		: this (operation, dbObjects, exception, ErrorAction.Default) {
	}

	/// <summary>
    /// Initializes a new instance of the <see cref="SchemaExportErrorEventArgs"/> class.
	/// </summary>
	/// <param name="operation">The operation.</param>
	/// <param name="dbObjects">The database objects.</param>
	/// <param name="exception">The exception.</param>
	/// <param name="dialogResult">The dialog result.</param>
	public SchemaExportErrorEventArgs (string operation, IDbObject[] dbObjects, Exception exception, ErrorAction dialogResult)
		: this (operation, dbObjects, exception, dialogResult, 0, 0) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportErrorEventArgs"/> class.
	/// </summary>
	/// <param name="operation">The operation.</param>
	/// <param name="dbObjects">The database objects.</param>
	/// <param name="exception">The exception.</param>
	/// <param name="dialogResult">The dialog result.</param>
	/// <param name="lineNumber">The line number.</param>
	/// <param name="linePosition">The line position.</param>
	public SchemaExportErrorEventArgs (string operation, IDbObject[] dbObjects, Exception exception, ErrorAction dialogResult, int lineNumber, int linePosition) {
		// The two shorter constructors chain here, passing ErrorAction.Default and a zero line
		// number and position when no script location is known.
		_operation = operation;
		_dbObjects = dbObjects;
		_exception = exception;
		// The handler may overwrite DialogResult to choose how the export goes on after this
		// error.
		_dialogResult = dialogResult;
		// Zero in both location fields means the error carries no position in a script.
		_lineNumber = lineNumber;
		_linePosition = linePosition;
	}

	/// <summary>
    /// Gets the operation.
	/// </summary>
	/// <value>The operation.</value>
	public string Operation {
		get { return _operation; }
	}
	private string _operation;

	/// <summary>
	/// Gets the database objects.
	/// </summary>
	/// <value>The database objects.</value>
	public IDbObject[] DbObjects {
		get { return _dbObjects; }
	}
	private IDbObject[] _dbObjects;

	/// <summary>
	/// The exception caused by the error.
	/// </summary>
	/// <value>The exception.</value>
	public Exception Exception {
		get { return _exception; }
	}
	private Exception _exception;

	/// <summary>
    /// Gets or sets the result of the dialog displaying.
	/// </summary>
	/// <value>The result of the dialog displaying.</value>
	public ErrorAction DialogResult {
		get { return _dialogResult; }
		// Settable so that an event handler can report its chosen action back to the code that
		// raised the event.
		set { _dialogResult = value; }
	}
	private ErrorAction _dialogResult;

	/// <summary>
    /// Gets or sets the line number.
	/// </summary>
	/// <value>The line number.</value>
	public int LineNumber {
		get { return _lineNumber; }
		// Line and position stay settable so a handler or a later step can fill in the location
		// after the event is built.
		set { _lineNumber = value; }
	}
	private int _lineNumber;

	/// <summary>
    /// Gets or sets the line position.
	/// </summary>
	/// <value>The line position.</value>
	public int LinePosition {
		get { return _linePosition; }
		set { _linePosition = value; }
	}
	private int _linePosition;
}
