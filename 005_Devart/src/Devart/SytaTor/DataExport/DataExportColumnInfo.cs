/*
 * Describes one export column: its name, type name, default value, size, precision, scale and
 * whether it is exported. Properties marked Persistent are presumably written and read by the
 * inherited Save and Load, which DataExportTableMap calls when it stores columns that have no
 * mapping.
 */
using System.ComponentModel;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.DataExport
{
	public class DataExportColumnInfo : OptionGroup
	{
		private string _columnTypeName;
		private string _columnName;
		private string _defaultValue;
		private bool _export;
		private int _numericPrecision;
		private int _numericScale;
		private int _columnSize;

		public DataExportColumnInfo()
		{
			// Columns are exported unless turned off, which matches the DefaultValue(true)
			// declared on Export.
			_export = true;
		}

		[Persistent]
		public string ColumnTypeName
		{
			get { return _columnTypeName; }
			set { _columnTypeName = value; }
		}

		[Persistent]
		public string ColumnName
		{
			get { return _columnName; }
			set { _columnName = value; }
		}

		[Persistent]
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		[Persistent]
		[DefaultValue(true)]
		public bool Export
		{
			get { return _export; }
			set { _export = value; }
		}

		[Persistent]
		public int NumericPrecision
		{
			get { return _numericPrecision; }
			set { _numericPrecision = value; }
		}

		[Persistent]
		public int NumericScale
		{
			get { return _numericScale; }
			set { _numericScale = value; }
		}

		[Persistent]
		public int ColumnSize
		{
			get { return _columnSize; }
			set { _columnSize = value; }
		}
	}
}
