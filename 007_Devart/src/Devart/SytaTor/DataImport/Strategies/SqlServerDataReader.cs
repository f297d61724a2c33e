/*
 * Wraps a source data reader so that the bulk copy in the direct strategy receives values already
 * converted to the target column types. Reads go through the import helper's column mappings. A
 * request for ordinal i finds the mapping whose SourceColumnIndex is i. If that column is
 * unmapped, the mapping's DefaultValue is returned. Otherwise the raw value is read via the helper
 * and passed to the converter resolved from the container. Row movement, closing, disposal and
 * shape properties pass straight through to the wrapped reader.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjectControllers;
using Devart.Shell;
using SqlDataReader = Devart.Data.SqlServer.SqlDataReader;

namespace Devart.SytaTor.DataImport.Strategies {
    using System.Data;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Devart.Data.SqlServer;

    class SqlServerDataReader : IDataReader
    {
        /// <summary>
        /// Wrapped source reader; Close and Dispose are forwarded to it, so disposing this wrapper
        /// also disposes the source.
        /// </summary>
        private IDataReader _requiredReader;
        
        private IDataImportHelper _dataImportHelper;
		private IDbValueConverter _valueConverter;
		/// <summary>
		/// Taken from the helper in the constructor; GetValue searches it and GetValues copies and
		/// sorts it on every call.
		/// </summary>
		private IEnumerable<ColumnMappingInfo> _mapping;

        public SqlServerDataReader(IDataReader reader, IDataImportHelper dataImportHelper, IIocContainer container)
        {
			_valueConverter = container.Resolve<IDbValueConverter>();
            this._requiredReader = reader;
            this._dataImportHelper = dataImportHelper;
			this._mapping = _dataImportHelper.Mapping;
        }

	    #region IDataReader members

        public object this[string name]
        {
	        get
	        {
		        throw new System.NotImplementedException();
	        }
        }

	    /// <summary>
	    /// Same lookup as GetValue, by source column index.
	    /// </summary>
	    public object this[int i]
	    {
		    get
		    {
			    return GetValue(i);
		    }
	    }

	    public int Depth
	    {
		    get
		    {
			    return _requiredReader.Depth;
		    }
	    }

	    /// <summary>
	    /// Reports the source reader's column count, which need not equal the number of mappings.
	    /// </summary>
	    public int FieldCount
	    {
		    get
		    {
			    return _requiredReader.FieldCount;
		    }
	    }

	    public bool IsClosed
	    {
		    get
		    {
			    return _requiredReader.IsClosed;
		    }
	    }

	    public int RecordsAffected
	    {
		    get
		    {
			    return _requiredReader.RecordsAffected;
		    }
	    }

	    public void Close()
	    {
		    _requiredReader.Close();
	    }

	    public void Dispose()
	    {
		    _requiredReader.Dispose();
	    }

	    public bool GetBoolean(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public byte GetByte(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
	    {
		    throw new System.NotImplementedException();
	    }

	    public char GetChar(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
	    {
		    throw new System.NotImplementedException();
	    }

	    public IDataReader GetData(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public string GetDataTypeName(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public System.DateTime GetDateTime(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public decimal GetDecimal(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public double GetDouble(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public System.Type GetFieldType(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public float GetFloat(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public System.Guid GetGuid(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public short GetInt16(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public int GetInt32(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public long GetInt64(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public string GetName(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public int GetOrdinal(string name)
	    {
		    throw new System.NotImplementedException();
	    }

	    public DataTable GetSchemaTable()
	    {
		    throw new System.NotImplementedException();
	    }

	    public string GetString(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public object GetValue(int i)
	    {
		    // Linear search per call; First throws InvalidOperationException when no mapping has
		    // this source index, e.g. mappings for sources 0 and 2 make GetValue(1) throw.
		    var columnMapping = _mapping.First(cmi => cmi.SourceColumnIndex == i);

		    // Unmapped columns never touch the source reader.
		    return columnMapping.Unmapped ? columnMapping.DefaultValue : GetConvertedFieldValue(columnMapping);
	    }

	    public int GetValues(object[] values)
	    {
		    if (values == null) 
				throw new System.ArgumentNullException();
			
		    // Sorting a copy leaves the shared mapping untouched; slot i receives the i-th mapping
		    // in ColumnMappingInfo's own ordering, not the column at source index i.
		    List<ColumnMappingInfo> mappingInfos = new List<ColumnMappingInfo>(_mapping);
		    mappingInfos.Sort();

	        int i = 0;
		    // Stops at the shorter of mapping count and array length: 5 mappings into a 3-element
		    // array fill slots 0 to 2 and return 3.
		    for (; i < mappingInfos.Count && i < values.Length; i++)
		    {
			    ColumnMappingInfo mi = mappingInfos[i];

				if (mi.Unmapped)
					values[i] = mi.DefaultValue;
				else
					values[i] = this.GetConvertedFieldValue(mi);
		    }
		    
			return i;
	    }

	    public bool IsDBNull(int i)
	    {
		    throw new System.NotImplementedException();
	    }

	    public bool NextResult()
	    {
		    throw new System.NotImplementedException();
	    }

	    public bool Read()
	    {
		    // Advances the wrapped reader; later value reads come from its new current row.
		    return _requiredReader.Read();
	    }

		private object GetConvertedFieldValue(ColumnMappingInfo cmi)
		{
			object result;
			// The helper reads the raw source value, then the converter turns it into the target
			// column type; whatever it puts in result is returned.
			object val = this._dataImportHelper.ReadValue(this._requiredReader, cmi.SourceColumnIndex);
			IDbColumnType type = cmi.TargetColumnType;

			_valueConverter.Convert(type, val, out result);
			return result;
		}
		#endregion
	}
}
