using System.Collections.Generic;


namespace Devart.SytaTor.DataExport.Dbf
{	
	internal class DbfColumnList
	{
		#region Fields

		/// <summary>
		/// Order matches the source columns and the field order written to the header.
		/// </summary>
		private List<DbfColumn> arColumns = new List<DbfColumn>();
		private bool bHasMemos;

		#endregion

		#region DbfColumnList

		/// <summary>
		/// True if there are any Memo(or binary) columns
		/// </summary>
		public bool HasMemos
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return bHasMemos;
			}
		}

		/// <summary>
		/// Gets column by its ordinal position
		/// </summary>
		public DbfColumn this[int pos]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.arColumns[pos];
			}
		}
		
		/// <summary>
		/// Number of columns in the collection
		/// </summary>
		public int Count
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.arColumns.Count;
			}
		}
		/// <summary>
		/// Adds new column to the collection
		/// </summary>
		/// <param name="column">column to add</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Add(DbfColumn column)
		{
			this.arColumns.Add(column);
		}

		/// <summary>
		/// Fill collection with the given columns
		/// </summary>
		/// <param name="columns">columns
		/// describing a struct of export file </param>
		/// <param name="Dec">number of decimal places</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Fill(MetaData columns, byte Dec)
		{
			foreach (ColumnInfo cInfo in columns)
			{
				DbfColumn column = DbfColumn.FromColumnInfo(cInfo);
				if (column.IsNumeric())
				{
					column.RecalcSizeForNumeric(Dec);
				}
				if (!this.bHasMemos)
				{
					// Once any memo or binary column is found the flag stays true, telling the
					// caller a memo file is needed.
					this.bHasMemos = column.IsMemo() | column.IsBinary();
				}
				this.Add(column);
			}
		}
		#endregion
	}
}
