using System;

namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the SchemaExportProgressEventArgs.
/// </summary>
public class SchemaExportProgressEventArgs : EventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="SchemaExportProgressEventArgs"/> class.
	/// </summary>
	/// <param name="ownerName">Name of the owner.</param>
	/// <param name="objectName">Name of the object.</param>
	/// <param name="groupName">Name of the group.</param>
	/// <param name="subGroupName">Name of the sub group.</param>
	/// <param name="globalProgress">The global progress.</param>
	/// <param name="localProgress">The local progress.</param>
	/// <param name="indexFrom">The index from.</param>
	/// <param name="indexTo">The index to.</param>
	internal SchemaExportProgressEventArgs (string ownerName, string objectName, string groupName, string subGroupName, int globalProgress, int localProgress, long indexFrom, long indexTo) {
		// Only code in this assembly can build this, so subscribers see progress values they
		// cannot forge or change.
		_ownerName = ownerName;
		_objectName = objectName;
		_groupName = groupName;
		_subGroupName = subGroupName;
		// Global progress covers the whole export and local progress the current object; the code
		// here does not limit either to a range.
		_globalProgress = globalProgress;
		_localProgress = localProgress;
		// IndexFrom and IndexTo are longs, so row ranges beyond the int limit can be reported.
		_indexFrom = indexFrom;
		_indexTo = indexTo;
	}

	/// <summary>
    /// Gets the name of the owner.
	/// </summary>
	/// <value>The name of the owner.</value>
	public string OwnerName {
		get { return _ownerName; }
	}
	private string _ownerName;

	/// <summary>
    /// Gets the name of the object.
	/// </summary>
	/// <value>The name of the object.</value>
	public string ObjectName {
		get { return _objectName; }
	}
	private string _objectName;

	/// <summary>
    /// Gets the name of the group.
	/// </summary>
	/// <value>The name of the group.</value>
	public string GroupName {
		get { return _groupName; }
	}
	private string _groupName;

	/// <summary>
    /// Gets the name of the sub group.
	/// </summary>
	/// <value>The name of the sub group.</value>
	public string SubGroupName {
		get { return _subGroupName; }
	}
	private string _subGroupName;

	/// <summary>
    /// Gets the global progress.
	/// </summary>
	/// <value>The global progress.</value>
	public int GlobalProgress {
		get { return _globalProgress; }
	}
	private int _globalProgress;

	/// <summary>
    /// Gets the local progress.
	/// </summary>
	/// <value>The local progress.</value>
	public int LocalProgress {
		get { return _localProgress; }
	}
	private int _localProgress;

	/// <summary>
    /// Gets the index from.
	/// </summary>
	/// <value>The index from.</value>
	public long IndexFrom {
		get { return _indexFrom; }
	}
	private long _indexFrom;

	/// <summary>
    /// Gets the index to.
	/// </summary>
	/// <value>The index to.</value>
	public long IndexTo {
		get { return _indexTo; }
	}
	private long _indexTo;
}
