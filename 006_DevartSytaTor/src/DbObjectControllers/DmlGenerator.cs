/*
 * Builds SQL DML text from a DmlParameters object and a list of DmlColumnInfo entries, each of
 * which carries its own list of values. The output can be INSERT, UPDATE, DELETE or TRUNCATE,
 * SELECT, or a bare list of row tuples. Each public entry point binds the shared OutputProvider
 * field to a StringBuilder, a TextWriter or an internal buffer, runs the matching protected
 * generator and calls DeInitialize in a finally block; the string-returning overloads can also
 * pass the text through the resolved ICodeFormatter. Column flags give each column its role:
 * IsSelectable columns form the column list, IsConditional columns feed WHERE or SET, and
 * IsOrderable columns feed ORDER BY. Each generator sets the clauseType field before FormatColumns
 * reads it, and because output and clauseType belong to the instance, calls on one instance must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DbObjects;
using OutputProvider=Devart.SytaTor.DbObjectControllers.OutputProvider;

namespace Devart.SytaTor.DbObjectControllers
{
    public partial class DmlGenerator : IDmlGenerator
	{
		/// <summary>
		/// Copied from the DetectHexForBinary option whenever Options is assigned; if the new group
		/// is null or lacks that option, the previous value stays.
		/// </summary>
		protected bool detectHexForBinary;
        private IOptionGroup options;
        private ICodeFormatter formatter;
        private ClauseType clauseType;
        /// <summary>
        /// The single writer reused by every public call; each call re-initializes it, so a nested
        /// call on the same instance would overwrite the outer call's target.
        /// </summary>
        private OutputProvider output;
        /// <summary>
        /// Resolved in the constructor; stays null when the constructor gets a null container.
        /// </summary>
        private ISchemaObjectNameConverter nameConverter;
        /// <summary>
        /// Used by GenerateDelete when there are no rows to match; it is an instance field, so
        /// subclasses can replace it per dialect.
        /// </summary>
        protected string TruncateClauseFormat = "TRUNCATE TABLE {0}";
        /// <summary>
		/// Comma separator, coma followed by space. 
		/// </summary>
        protected static string CommaSeparator = ", ";

		/// <summary>
		/// String representing all columns. 
		/// </summary>
		protected static string AllColumns = "*";

		/// <summary>
		/// String representing And operator. 
		/// </summary>
		protected static string And = " AND ";

		/// <summary>
		/// String representing Or operator. 
		/// </summary>
		protected static string Or = " OR ";

		/// <summary>
		/// String representing IsNull operator. 
		/// </summary>
		protected static string IsNull = " IS NULL";

		/// <summary>
		/// String representing as.
		/// </summary>
		protected static string AsFormat = " AS {0}";

		private static string insertFormat = "INSERT INTO ";

		private static string deleteFormat = "DELETE FROM ";

		private static string selectFormat = "SELECT ";

		private static string selectDistinct = " DISTINCT ";

		private static string orderByFormat = " ORDER BY {0}";

		private static string whereFormat = " WHERE ";

		private static string updateFormat = "UPDATE ";

		private static string setFormat = " SET ";

		/// <summary>
		/// Ends with CRLF, so the first row tuple of an INSERT starts on its own line.
		/// </summary>
		private static string valuesFormat = " VALUES\r\n";

		private static string inFormat = " IN";

        /// <summary>
        /// Starts as Guid.Empty; Provider returns it, and Formatter uses it to choose which service
        /// container to resolve from.
        /// </summary>
        private System.Guid mainProvider = System.Guid.Empty;
        
		/// <summary>
		/// Open bracket used in value's list. 
		/// </summary>
		protected static string LeftBracket = "(";

		/// <summary>
		/// Close bracket used in value's list. 
		/// </summary>
		protected static string RightBracket = ")";

		/// <summary>
		/// ROUND function
		/// </summary>
		protected static string RoundFormat = "ROUND({0}, {1})";

        // ---------------------------------------------------------------------
        #region Constructors
        
        /// <summary>
		/// Base DML generator constructor. 
		/// </summary>
        public DmlGenerator(IIocContainer container)
		{
            this.output = new OutputProvider();
            // A null container is allowed here and leaves NameConverter null.
            if (container != null)
            {
                this.NameConverter = container.Resolve<ISchemaObjectNameConverter>();
            }
        }
		#endregion
        // ---------------------------------------------------------------------

		public virtual List<string> SetSessionOptions(IOptionGroup optinos, IServerInformation serverInformation)
		{
			// The base generator returns null rather than an empty list, so callers must accept
			// null as "no session statements".
			return null;
		}
        public ICodeFormatter Formatter
        {
            get
            {
                // The formatter is resolved lazily on first use, and a value assigned through the
                // setter takes precedence.
                if (this.formatter == null)
                {
                    this.formatter = ServiceManager.GetContainer(mainProvider).Resolve<ICodeFormatter>();
                }
                return this.formatter;
            }
            set
            {
                this.formatter = value;
            }
        }

		public virtual IOptionGroup Options
		{
			get
			{
                return options;
			}
			set
			{
	            options = value;
	            if (value != null && value.IsOptionSupported("DetectHexForBinary"))
		            detectHexForBinary = (bool)value.GetValue("DetectHexForBinary");
			}
		}

        /// <summary>
        /// Gets GUID of server type, DML generator supports.
        /// </summary>
        /// <value>The guid of server type.</value>
        public virtual Guid Provider
        {
            get
            {
                return mainProvider;
            }
        }

        /// <summary>
        /// Written by each generator and by GenerateOrderBy; FormatColumns reads it to decide
        /// whether "*" may replace the column list.
        /// </summary>
        protected ClauseType ClauseType
        {
            get
            {
                return clauseType;
            }
            set
            {
                clauseType = value;
            }
        }

        protected ISchemaObjectNameConverter NameConverter
        {
            get
            {
                return nameConverter;
            }
            private set
            {
                nameConverter = value;
            }
        }

        /// <summary>
        /// The keyword properties are virtual so that a dialect subclass can change a keyword
        /// without rewriting the generator.
        /// </summary>
        protected virtual string InsertFormat
        {
            get
            {
                return insertFormat;
            }
        }

        protected virtual string DeleteFormat
        {
            get
            {
                return deleteFormat;
            }
        }

        protected virtual string SelectFormat
        {
            get
            {
                return selectFormat;
            }
        }

        protected virtual string ValuesFormat
        {
            get
            {
                return valuesFormat;
            }
        }

        /// <summary>
        /// The {0} placeholder receives the object full name in GenerateSelect.
        /// </summary>
        protected virtual string FromFormat
        {
            get
            {
                return " FROM {0}";
            }
        }

        /// <summary>
        /// Used to generate values list only.
        /// </summary>
        /// <param name="bulker">String buler.</param>
        /// <param name="dmlParams">Dml parameters.</param>
        /// <param name="dmlValues">Dml values.</param>
        public void GenerateValuesList(StringBuilder bulker,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            // Binds the shared output to the caller's builder for this call only; DeInitialize
            // sits in finally so it also runs when generation throws.
            this.output.Initialize(bulker);
            try
            {
                GenerateValuesList(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        public void GenerateValuesList(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateValuesList(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

    	/// <summary>
		/// Used to generate values list only. 
		/// </summary>
		public string GenerateValuesList(DmlParameters dmlParams, 
                                         IList<DmlColumnInfo> dmlValues)
		{
            this.output.Initialize();
			try
			{
				GenerateValuesList(this.output, dmlParams, dmlValues);
                // The return expression is evaluated before the finally block runs, so ToString
                // reads the buffer before DeInitialize; reading UseFormatter requires a non-null
                // dmlParams.
                return dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
			}
			finally
			{
                this.output.DeInitialize();
			}
		}

        /// <summary>
        /// Generates insert.
        /// </summary>
        /// <param name="dmlParams"> parameters.</param>
        /// <param name="dmlValues">The DML values.</param>
        public string GenerateInsert(DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize();
            try
            {
                GenerateInsert(this.output, dmlParams, dmlValues);
                return dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        /// <summary>
        /// Empty hook in the base class; subclasses can override it to adjust parameters or columns
        /// before generating.
        /// </summary>
        public virtual void PrepareForDmlGeneration(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
        }

        public void GenerateInsert(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateInsert(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        /// <summary>
        /// Generates delete.
        /// </summary>
        /// <param name="dmlParams"> parameters.</param>
        /// <param name="dmlValues">The DML values.</param>
        public string GenerateDelete(DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize();
            try
            {
                GenerateDelete(this.output, dmlParams, dmlValues);
                return dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        public void GenerateDelete(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateDelete(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        /// <summary>
        /// Generates replace.
        /// </summary>
        /// <param name="dmlParams"> parameters.</param>
        /// <param name="dmlValues">The DML values.</param>
        public string GenerateReplace(DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize();
            try
            {
                GenerateReplace(this.output, dmlParams, dmlValues);
                // Unlike the other string overloads, this one tests dmlParams for null before
                // reading UseFormatter.
                return dmlParams != null && dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        public void GenerateReplace(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateReplace(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        /// <summary>
        /// Generates update.
        /// </summary>
        /// <param name="dmlParams"> parameters.</param>
        /// <param name="dmlValues">The DML values.</param>
        public virtual string GenerateUpdate(DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize();
            try
            {
				// This string overload is virtual, so a subclass can replace the whole UPDATE
				// path, including formatting.
				GenerateUpdate(this.output, dmlParams, dmlValues);
                return dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        public void GenerateUpdate(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateUpdate(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        /// <summary>
        /// Generates select. 
        /// </summary>
        /// <param name="dmlParams"> parameters.</param>
        /// <param name="dmlValues">The DML values.</param>
        public string GenerateSelect(DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize();
            try
            {
                GenerateSelect(this.output, dmlParams, dmlValues);
                return dmlParams.UseFormatter ?
                    Formatter.FormatText(this.output.ToString()) : this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

        public void GenerateSelect(TextWriter stream,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.output.Initialize(stream);
            try
            {
                GenerateSelect(this.output, dmlParams, dmlValues);
            }
            finally
            {
                this.output.DeInitialize();
            }
        }
        
        /// <summary>
        /// The data is stored per column but written per row. The row count comes from the first
        /// column, so every column must hold at least that many values. For example, A=[1,2] and
        /// B=[x,y] give "(1, x), ", a line break, then "(2, y)".
        /// </summary>
        private void GenerateValuesList(OutputProvider output,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            try
            {
                CheckColumnList(dmlValues);

                int longestFieldCount = dmlValues[0].Values.Count;
                for (int valueIndex = 0; valueIndex < longestFieldCount; valueIndex++)
                {
                    if (valueIndex > 0)
                    {
                        output.Write(CommaSeparator);
                        output.WriteLine();
                    }

                    output.Write(LeftBracket);

                    for (int columnIndex = 0; columnIndex < dmlValues.Count; columnIndex++)
                    {
                        DmlColumnInfo fieldInfo = dmlValues[columnIndex];
                        if (columnIndex > 0)
                        {
                            output.Write(CommaSeparator);
                        }

                        FormatValue(output, dmlParams, fieldInfo, fieldInfo.Values[valueIndex]);

                    }

                    output.Write(RightBracket);
                }
            }
            catch (OutOfMemoryException e)
            {
                // Rethrown with the object name added so the failing table can be identified; the
                // original exception stays as the inner exception.
                throw new OutOfMemoryException("Out Of Memory. Object Name: " + dmlParams.ObjectFullName, e);
            }
        }

        /// <summary>
        /// Re-initializes the shared output, so it must not be called while another generation on
        /// this instance is in progress.
        /// </summary>
        public string FormatValue(DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value)
        {
            try
            {
                this.output.Initialize();
                FormatValue(this.output, dmlParams, dmlColumn, value);
                return this.output.ToString();
            }
            finally
            {
                this.output.DeInitialize();
            }
        }

		/// <summary>
		/// Actually generates insert. 
		/// </summary>
		/// <param name="output">The output writer.</param>
        protected virtual void GenerateInsert(OutputProvider output, 
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
			// The default path writes the "INSERT INTO name" prefix itself.
			this.GenerateInsert(output, false, dmlParams, dmlValues);
        }

		/// <summary>
		/// Actually generates insert. 
		/// </summary>
		/// <param name="output">The output writer.</param>
		/// <param name="skipClauseFormat">Flag if skip clause format.</param>
        protected void GenerateInsert(OutputProvider output, bool skipClauseFormat,
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            // With skipClauseFormat set, the object name is neither checked nor written and
            // clauseType is left unchanged, so FormatColumns applies its Insert-only "*" rules
            // only if the caller has already set ClauseType.Insert.
            if (!skipClauseFormat)
            {
                CheckObjectName(dmlParams);
                // Must be set before FormatColumns runs below, because that method emits "*" only
                // for Insert.
                this.clauseType = ClauseType.Insert;
                output.Write(InsertFormat);
                output.Write(dmlParams.ObjectFullName);
            }

            // An ObjectColumnsCount of -1 means no column list is written unless EnforceColumnList
            // is set. The list names its columns (a count of 0): SQL Server takes no "*" in it.
            if (dmlParams.ObjectColumnsCount != -1 || dmlParams.EnforceColumnList)
            {
                output.Write(LeftBracket);
                output.Write(FormatColumns(dmlValues, 0, dmlParams.ServerInformation));
                output.Write(RightBracket);
            }

			bool processed = false;
            // A custom values clause is written verbatim after VALUES and replaces all generated
            // values.
            if (string.IsNullOrEmpty(dmlParams.CustomValuesClause))
            {
                // When no column has any values, the statement ends after the column list with no
                // VALUES part.
                if (HasValues(dmlValues))
                {
                    output.Write(ValuesFormat);

                    output.Write(LeftBracket);
                    output.BeginFormatValues();
                    try
                    {
                        // Values go out column after column into one bracket. With one value per
                        // column, columns A, B and C give "(a, b, c)"; extra values of a column
                        // follow it directly.
                        this.FormatValues(output, dmlParams, dmlValues, false, ref processed);
                    }
                    finally
                    {
                        output.EndFormatValues();
                    }
                    output.Write(RightBracket);
                }
            } 
            else
            {
                output.Write(ValuesFormat);
                output.Write(dmlParams.CustomValuesClause);
            }
        }

		/// <summary>
		/// Actually generates update. 
		/// </summary>
		/// <param name="output">The output writer.</param>
        protected virtual void GenerateUpdate(OutputProvider output, 
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            // The name and a non-empty column list are required; when no column has values, the
            // method writes nothing, although clauseType is already set to Update.
            CheckObjectName(dmlParams);
            CheckColumnList(dmlValues);

            this.clauseType = ClauseType.Update;

            if (!HasValues(dmlValues))
                return;

            output.Write(updateFormat);
            output.Write(dmlParams.ObjectFullName);

            GenerateSetForUpdate(output, dmlParams, dmlValues);

            GenerateWhere(output, dmlParams, dmlValues);
        }
        
        /// <summary>
        /// Writes " SET " and then the assignments. With non-conditional A=1 and B=2 and
        /// conditional key K, the result is " SET A = 1, B = 2", and K is left for GenerateWhere.
        /// </summary>
        protected void GenerateSetForUpdate(OutputProvider output, 
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            output.Write(setFormat);

            bool writtenSet = false;
            output.BeginFormatValues();

            try
            {
                foreach (DmlColumnInfo currentColumnInfo in dmlValues)
                {
                    // writtenSet places the comma before the next non-conditional column only
                    // after a previous column produced output, so skipped key columns leave no
                    // stray commas.
                    if (writtenSet && !currentColumnInfo.IsConditional)
                    {
                        output.Write(CommaSeparator);
                        writtenSet = false;
                    }

                    // A lone conditional column is still assigned, so SET is never empty; the
                    // WHERE clause then tests the same column.
                    if (!currentColumnInfo.IsConditional || dmlValues.Count == 1)
                    {
                        for (int i = 0; i < currentColumnInfo.Values.Count; i++)
                        {
                            output.BeginFormatValue();
                            try
                            {
                                FormatColumnAndValue(output, dmlParams, currentColumnInfo, currentColumnInfo.Values[i]);
                            }
                            finally
                            {
                                output.EndFormatValue();
                            }
                        }
                        writtenSet = true;
                    }
                }
            }
            finally
            {
                output.EndFormatValues();
            }
        }

        /// <summary>
        /// Actually generates delete. 
        /// </summary>
        /// <param name="output">The output writer.</param>
        protected virtual void GenerateDelete(OutputProvider output, 
                DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckObjectName(dmlParams);
            
            this.clauseType = ClauseType.Delete;

            // A null list, or an empty list without EnforceDeleteStatement, gives TRUNCATE. With
            // EnforceDeleteStatement and an empty list, or with no conditional columns, the result
            // is DELETE with no WHERE, because GenerateCondition writes nothing in those cases.
            if (dmlValues == null || (!dmlParams.EnforceDeleteStatement && dmlValues.Count == 0))
            {
                output.Write(string.Format(CultureInfo.InvariantCulture, TruncateClauseFormat, dmlParams.ObjectFullName));
            }
            else
            {
                output.Write(DeleteFormat);
                output.Write(dmlParams.ObjectFullName);
                GenerateWhere(output, dmlParams, dmlValues);
            }
        }

		/// <summary>
		/// Actually generates select. 
		/// </summary>
		/// <param name="output">The output writer.</param>
        protected virtual void GenerateSelect(OutputProvider output, 
            DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckObjectName(dmlParams);
            CheckColumnList(dmlValues);

            this.clauseType = ClauseType.Select;
            string fromClause = dmlParams.ObjectFullName;

            output.Write(SelectFormat);

            if (dmlParams.UseSelectDistinct)
                output.Write(selectDistinct);

            // clauseType is Select here, so FormatColumns never returns "*"; columns that are not
            // selectable are left out.
            output.Write(this.FormatColumns(dmlValues, dmlParams.ObjectColumnsCount, dmlParams.ServerInformation));
            output.Write(String.Format(FromFormat, fromClause));
            
            // A custom WHERE text takes priority, and the conditional columns are then ignored.
            if (!String.IsNullOrEmpty(dmlParams.CustomWhereClause))
            {
                output.Write(whereFormat);
                output.Write(dmlParams.CustomWhereClause);
            }
            else
            {
	            GenerateWhere(output, dmlParams, dmlValues);
            }

            // GenerateOrderBy also switches clauseType to OrderBy as a side effect.
            string orderBy = GenerateOrderBy(dmlValues);
            
            if (!String.IsNullOrEmpty(orderBy))
            {
                output.Write(orderBy);
            }
        }


        /// <summary>
        /// GetColumnList uses this to remove duplicates; subclasses can override it to compare by
        /// name or another key.
        /// </summary>
        protected virtual bool ColumnInfoEquals(DmlColumnInfo lhsColumnInfo, DmlColumnInfo rhsColumnInfo)
        {
            return lhsColumnInfo.Equals(rhsColumnInfo);
        }

        /// <summary>
        /// Returns "" for no columns. For Insert, it returns "*" when objectColumnsCount is -1, or
        /// when the number of distinct selectable columns equals it (3 columns and a count of 3
        /// give "*"). Otherwise it joins the columns with ", ", writing expressions raw and other
        /// columns through FormatColumn.
        /// </summary>
        protected string FormatColumns(IList<DmlColumnInfo> dmlColumns, 
            int objectColumnsCount, IServerInformation serverInformation)
        {
            if (dmlColumns.Count == 0)
            {
                return String.Empty;
            }
            else if (objectColumnsCount == -1 && this.clauseType == ClauseType.Insert)
            {
                return AllColumns;
            }
            
            StringBuilder columns = new StringBuilder(256);

            List<DmlColumnInfo> columnList = GetColumnList(dmlColumns);
            if (this.clauseType == ClauseType.Insert && columnList.Count > 0 && columnList.Count == objectColumnsCount)
            {
                return AllColumns;
            }

            foreach (DmlColumnInfo columnInfo in columnList)
            {
                if (columns.Length > 0)
                {
                    columns.Append(CommaSeparator);
                }
                
                if (columnInfo.IsExpression)
                {
                    columns.Append(columnInfo.Expression);
                }
                else
                {
                    columns.Append(FormatColumn(columnInfo, serverInformation));
                }
            }

            return columns.ToString();
        }

        protected List<DmlColumnInfo> GetColumnList(IList<DmlColumnInfo> dmlColumns)
        {
            List<DmlColumnInfo> columnList = new List<DmlColumnInfo>(dmlColumns.Count);
            foreach (DmlColumnInfo currentColumnInfo in dmlColumns)
            {
                // Keeps only selectable columns and drops later duplicates, so the first
                // occurrence wins. Each check scans the list built so far.
                if (currentColumnInfo.IsSelectable &&
                    !columnList.Exists(delegate(DmlColumnInfo info)
                    {
                        return this.ColumnInfoEquals(info, currentColumnInfo);
                    }))
                {
                    columnList.Add(currentColumnInfo);
                }

            }
            return columnList;
        }

        /// <summary>
        /// Writes every value of every column, separated by ", ". A line break follows the comma
        /// before each value whose index within its column is a non-zero multiple of 5, so 12
        /// values break before the 6th and the 11th.
        /// </summary>
        protected void FormatValues(OutputProvider output, DmlParameters dmlParams, 
            IList<DmlColumnInfo> dmlValues, bool skipNulls, ref bool hasNulls)
        {
            bool written = false;

            foreach (DmlColumnInfo currentColumnInfo in dmlValues)
            {
                for (int valueIndex = 0; valueIndex < currentColumnInfo.Values.Count; valueIndex++)
                {
                    object value = currentColumnInfo.Values[valueIndex];

                    // With skipNulls set, null values are dropped and hasNulls is raised; the
                    // method never lowers it, so the caller sets the starting value.
                    if (skipNulls && MiscUtils.IsNull(value))
                    {
                        hasNulls = true;
                        continue;
                    }

                    if (written) // if not first column
                    {
                        output.Write(CommaSeparator);

                        if (valueIndex > 0 && valueIndex % 5 == 0)
                        {
                            output.WriteLine();
                        }
                    }

                    output.BeginFormatValue();
                    try
                    {
                        FormatValue(output, dmlParams, currentColumnInfo, value);
                    }
                    finally
                    {
                        output.EndFormatValue();
                    }

                    written = true;
                }
            }
        }

        /// <summary>
        /// The base version returns the raw name; a dialect override can quote it. This is used
        /// only in column lists, not in SET or WHERE.
        /// </summary>
        protected virtual string FormatColumn(DmlColumnInfo dmlColumn, IServerInformation serverInformation)
        {
            return dmlColumn.ColumnName;
        }

        /// <summary>
        /// The base version writes value.ToString() with no quoting or escaping; dialect subclasses
        /// override this to produce literals.
        /// </summary>
        protected virtual void FormatValue(OutputProvider output, 
            DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value)
        {
	            output.Write(value.ToString());
		}

		protected void GenerateWhere(OutputProvider output, 
			DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
		{
			// The same as GenerateCondition with the WHERE keyword included.
			this.GenerateCondition(output, true, dmlParams, dmlValues);
		}

        /// <summary>
        /// Conditional columns are grouped by name, and the values of later duplicates are appended
        /// to the first entry's Values list, which changes the caller's DmlColumnInfo. Nothing is
        /// written when there are no conditional columns. Otherwise the result is either an IN test
        /// for a single key or ORed rows of ANDed equalities.
        /// </summary>
        protected void GenerateCondition(OutputProvider output, bool writeWhereFormat, 
			DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            if (dmlValues.Count == 0)
                return;

            Dictionary<string, DmlColumnInfo> conditionalValues = new Dictionary<string, DmlColumnInfo>(5);

            foreach (DmlColumnInfo currentColumnInfo in dmlValues)
            {
                if (currentColumnInfo.IsConditional)
                {
                    if (!conditionalValues.ContainsKey(currentColumnInfo.ColumnName))
                    {
                        conditionalValues[currentColumnInfo.ColumnName] = currentColumnInfo;
                    }
                    else
                    {
                        foreach (object cur in currentColumnInfo.Values)
                        {
                            conditionalValues[currentColumnInfo.ColumnName].Values.Add(cur);
                        }
                    }
                }
            }

            if (conditionalValues.Count == 0)
                return;

            if (writeWhereFormat)
                output.Write(whereFormat);

            string[] fields = new string[conditionalValues.Keys.Count];
            conditionalValues.Keys.CopyTo(fields, 0);

            // A single key with several values uses IN: ID=[1,null,3] gives "ID IN(1, 3) OR ID IS
            // NULL". The nulls are taken out of the IN list and tested separately.
            if (fields.Length == 1 && conditionalValues[fields[0]].Values.Count > 1)
            {
                bool hasNulls = false;
                bool written = false;
                List<DmlColumnInfo> lstColumnInfos = new List<DmlColumnInfo>(1);
                lstColumnInfos.Add(conditionalValues[fields[0]]);
                // The values are written to a separate buffer first, so that "col IN(" is emitted
                // only when at least one non-null value exists.
                OutputProvider outValue = new OutputProvider(new StringBuilder(1024));
                FormatValues(outValue, dmlParams, lstColumnInfos, true, ref hasNulls);
                if (outValue.Length > 0)
                {
                    written = true;
                    output.Write(fields[0]);
                    output.Write(inFormat);
                    output.Write(LeftBracket);
                    output.Write(outValue.ToString());
                    output.Write(RightBracket);
                }
                if (hasNulls)
                {
                    if (written)
                    {
                        output.Write(Or);
                    }
                    // WriteCondition is called with a null value to add the column's null test
                    // after any IN part.
                    WriteCondition(output, dmlParams, lstColumnInfos[0], null, false);
                }
            }
            else
            for (int values = 0; values < conditionalValues[fields[0]].Values.Count; values++)
            {
                if (values > 0)
                {
                    output.Write(Or);
                }

                for (int fields1 = 0; fields1 < fields.Length; fields1++)
                {
                    if (fields1 > 0)
                    {
                        // A line break is inserted before every fifth AND within a row to keep
                        // long composite keys readable.
                        if (fields1 % 5 == 0)
                        {
                            output.WriteLine();
                        }
                        output.Write(And);
                    }
                    WriteCondition(output, dmlParams, conditionalValues[fields[fields1]], conditionalValues[fields[fields1]].Values[values], false);
                }
            }
        }

        /// <summary>
        /// With isNull true, only the formatted value is written. Otherwise a value that MiscUtils
        /// treats as null becomes "col IS NULL", and any other value becomes "col = value".
        /// </summary>
        private void WriteCondition(OutputProvider output, DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value, bool isNull)
        {
            if (isNull)
            {
                FormatValue(output, dmlParams, dmlColumn, value);
            }
            else
            {
                string columnName = dmlColumn.ColumnName;
                if (MiscUtils.IsNull(value))
                {
                    output.Write(columnName);
                    output.Write(IsNull);
                    return;
                }
                FormatColumnAndValue(output, dmlParams, dmlColumn, value);
            }
        }

        /// <summary>
        /// Uses ColumnName directly rather than FormatColumn, so FormatColumn overrides do not
        /// affect SET or WHERE text.
        /// </summary>
        private void FormatColumnAndValue(OutputProvider output, DmlParameters dmlParams,
            DmlColumnInfo dmlColumn, object value)
        {
            output.Write(dmlColumn.ColumnName);
            output.Write(" = ");
            FormatValue(output, dmlParams, dmlColumn, value);
        }

        /// <summary>
        /// Collects orderable columns by name, where the first occurrence wins, and returns " ORDER
        /// BY a, b", or "" when none are orderable. It also sets clauseType to OrderBy.
        /// </summary>
        protected string GenerateOrderBy(IList<DmlColumnInfo> dmlColumns)
        {
            this.clauseType = ClauseType.OrderBy;

            StringBuilder orderBy = new StringBuilder(256);

            Dictionary<string, DmlColumnInfo> orderKey = new Dictionary<string, DmlColumnInfo>(dmlColumns.Count);

            foreach (DmlColumnInfo currentColumnInfo in dmlColumns)
            {
                if (currentColumnInfo.IsOrderable && !orderKey.ContainsKey(currentColumnInfo.ColumnName))
                {
                    orderKey.Add(currentColumnInfo.ColumnName, currentColumnInfo);
                }
            }

            foreach (DmlColumnInfo currentColumnInfo in orderKey.Values)
            {
                if (orderBy.Length > 0)
                    orderBy.Append(CommaSeparator);

                orderBy.Append(currentColumnInfo.ColumnName);
            }

            if (orderBy.Length != 0)
                return String.Format(CultureInfo.InvariantCulture, orderByFormat, orderBy);

            return string.Empty;
        }

        private static void CheckObjectName(DmlParameters dmlParams)
        {
            if (string.IsNullOrEmpty(dmlParams.ObjectFullName))
                throw new ArgumentException("Object name is null or empty.");
        }

        private static void CheckColumnList(IList<DmlColumnInfo> dmlValues)
        {
            if (dmlValues == null || dmlValues.Count == 0)
            {
                throw new ArgumentException("Argument 'DmlColumnList' cannot be empty.");
            }
        }

        /// <summary>
        /// Maps cast and overflow failures to FormatException, so callers can catch a single
        /// exception type; a FormatException from Convert passes through unchanged.
        /// </summary>
        protected static DateTime ConvertToDateTime(object value)
        {
            try
            {
                return Convert.ToDateTime(value);
            }
            catch (InvalidCastException e)
            {
                throw new FormatException(e.Message, e);
            }
            catch (OverflowException e)
            {
                throw new FormatException(e.Message, e);
            }
        }

        /// <summary>
        /// True as soon as any column has a non-null, non-empty Values list; false for an empty
        /// list.
        /// </summary>
        private static bool HasValues(IList<DmlColumnInfo> dmlColumns)
        {
            if (dmlColumns.Count == 0)
                return false;

            foreach (DmlColumnInfo dmlColumn in dmlColumns)
            {
                if (dmlColumn.Values != null &&
                    dmlColumn.Values.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when a default value exists and the column has no name, meaning the default
        /// stands in place of a named column.
        /// </summary>
        protected static bool UseDefaultInsteadName(DmlColumnInfo dmlColumnInfo)
        {
            return !string.IsNullOrEmpty(dmlColumnInfo.DefaultValue) && string.IsNullOrEmpty(dmlColumnInfo.ColumnName);
        }
    }
}
