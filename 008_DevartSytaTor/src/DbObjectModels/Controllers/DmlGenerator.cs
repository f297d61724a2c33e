/*
 * Builds INSERT, UPDATE, DELETE or TRUNCATE, SELECT and bare value-list text from a table name and
 * a list of column descriptors, each holding one value per row. Every public entry point points
 * the one shared OutputProvider at an internal buffer, a caller's TextWriter or a StringBuilder.
 * It then runs a protected virtual generator that writes into it, optionally passes buffered text
 * through the resolved code formatter, and releases the provider in a finally block. Because the
 * provider and the current clause type live in fields, one call on an instance must finish before
 * the next begins. Subclasses adapt keywords and rendering through the virtual format members and
 * FormatValue.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.IO;
using Devart.SytaTor;
using Devart.SytaTor.Resources;
using System;
using Devart.Shell;
using System.Linq;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

#pragma warning disable 1591
namespace Devart.SytaTor.DbObjectModels.Controllers
{
    public class DmlGenerator
        : IDmlGenerator
    {
        private IOptionGroup _options;
        private ICodeFormatter _formatter;
        /// <summary>
        /// Set by each generator before it writes. FormatColumns reads it to allow the asterisk
        /// shortcut only for INSERT, and subclasses see it through ClauseType.
        /// </summary>
        private ClauseType _clauseType;
        /// <summary>
        /// Created once per instance and reused by every public call, which re-points it with
        /// Initialize and releases it with DeInitialize.
        /// </summary>
        private OutputProvider _output;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ISchemaObjectNameConverter _nameConverter;

        /// <summary>
        /// A null container is accepted, and NameConverter then stays null.
        /// </summary>
        public DmlGenerator(IIocContainer container)
        {
            _output = new OutputProvider();
            if(container != null)
                this.NameConverter = container.Resolve<ISchemaObjectNameConverter>();
        }

        /// <summary>
        /// The base returns null rather than a list, so callers must handle a null result.
        /// </summary>
        public virtual List<string> SetSessionOptions(IOptionGroup optinos, IServerInformation sererInformation)
        {
            return null;
        }

         #region Properites

        private static string Separator = ", ";

        protected static string LeftBracket = "(";
        protected static string RightBracket = ")";

        private static string Asterix = "*";
        private static string Insert = "INSERT INTO ";
        private static string Delete = "DELETE FROM ";
        private static string Truncate = "TRUNCATE TABLE ";
        private static string Select = "SELECT ";
        private static string OrderByFormat = " ORDER BY {0}";
        private static string WhereFormat = " WHERE ";
        private static string Update = "UPDATE ";
        private static string SetFormat = " SET ";
        /// <summary>
        /// Ends with a line break, so the value tuple starts on its own line after the column list.
        /// </summary>
        private static string Values = " VALUES\r\n";
        protected static string RoundFormat = "ROUND({0}, {1})";

        private static string InFormat = " IN";
        private static string AndFormat = " AND ";
        private static string OrFormat = " OR ";
        private static string IsNull = " IS NULL";

        /// <summary>
        /// Resolved from the container registered for Provider on the first read, unless a
        /// formatter was assigned. It is only used when DmlParameters.UseFormatter is set on a
        /// string-returning call.
        /// </summary>
        public ICodeFormatter Formatter
        {
            get 
            {
                if (this._formatter == null)
                    this._formatter = ServiceManager.GetContainer(this.Provider).Resolve<ICodeFormatter>();
                return this._formatter;
            }
            set { _formatter = value; }
        }

        public virtual IOptionGroup Options
        {
            get { return this._options; }
            set { this._options = value; }
        }

        public virtual Guid Provider
        {
            get { return Guid.Empty; }
        }

        protected ClauseType ClauseType
        {
            get { return _clauseType; }
            set { _clauseType = value; }
        }

        protected ISchemaObjectNameConverter NameConverter
        {
            get => this._nameConverter;
            private set => this._nameConverter = value;
        }

        /// <summary>
        /// Virtual so a dialect can change the keyword; the object name is appended right after it,
        /// so the value keeps its trailing space.
        /// </summary>
        protected virtual string InsertFormat
        {
            get { return DmlGenerator.Insert; }
        }

        protected virtual string DeleteFormat
        {
            get { return DmlGenerator.Delete; }
        }

        protected virtual string SelectFormat
        {
            get { return DmlGenerator.Select; }
        }

        protected virtual string ValuesFormat
        {
            get { return DmlGenerator.Values; }
        }

        /// <summary>
        /// {0} receives DmlParameters.ObjectFullName as given; the leading space joins it to the
        /// column list.
        /// </summary>
        protected virtual string FromFormat
        {
            get { return " FROM {0}"; }
        }

        #endregion Properites

        #region Insert
        /// <summary>
        /// Writes into the provider's own buffer, because Initialize has no target. The finished
        /// text can then be read back with ToString and, when UseFormatter is set, reformatted as a
        /// whole.
        /// </summary>
        public string GenerateInsert(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateInsert(this._output, dmlParams, dmlValues);
                return (dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        /// <summary>
        /// Streams straight into the caller's writer and does not consult UseFormatter, so stream
        /// output is never reformatted.
        /// </summary>
        public void GenerateInsert(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateInsert(this._output, dmlParams, dmlValues);
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        #endregion Insert

        #region Delete
        /// <summary>
        /// A null or empty column list produces TRUNCATE TABLE instead of DELETE; see the protected
        /// overload.
        /// </summary>
        public string GenerateDelete(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateDelete(this._output, dmlParams, dmlValues);
                return (dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        
        public void GenerateDelete(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateDelete(_output, dmlParams, dmlValues);
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        #endregion Delete

        #region Replace
        /// <summary>
        /// Unlike the other string overloads, this one tolerates a null dmlParams when deciding
        /// whether to format; the base generator throws NotSupportedException before that point.
        /// </summary>
        public string GenerateReplace(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateReplace(this._output, dmlParams, dmlValues);
                return ((dmlParams != null) && dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        public void GenerateReplace(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateReplace(_output, dmlParams, dmlValues);
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        /// <summary>
        /// The base has no REPLACE statement, so both public GenerateReplace overloads throw unless
        /// a subclass overrides this.
        /// </summary>
        protected virtual void GenerateReplace(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            throw new NotSupportedException();
        }
        #endregion Replace

        #region Update
        /// <summary>
        /// Virtual, unlike its siblings, so a subclass can replace the whole string path including
        /// the formatting step.
        /// </summary>
        public virtual string GenerateUpdate(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateUpdate(this._output, dmlParams, dmlValues);
                return (dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        public void GenerateUpdate(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateUpdate(_output, dmlParams, dmlValues);
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        #endregion Update

        #region Select
        public string GenerateSelect(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateSelect(this._output, dmlParams, dmlValues);
                return (dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        public void GenerateSelect(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateSelect(_output, dmlParams, dmlValues);
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        #endregion Select

        #region Values List
        public string GenerateValuesList(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize();
            try
            {
                this.GenerateValuesList(this._output, dmlParams, dmlValues);
                return (dmlParams.UseFormatter ? this.Formatter.FormatText(this._output.ToString()) : this._output.ToString());
            }
            finally
            {
                _output.DeInitialize();
            }
        }

        /// <summary>
        /// Appends to the caller's StringBuilder, and no formatter is applied.
        /// </summary>
        public virtual void GenerateValuesList(StringBuilder bulker, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(bulker);
            try
            {
                this.GenerateValuesList(this._output, dmlParams, dmlValues);
            }
            finally
            {
                this._output.DeInitialize();
            }
        }

        public virtual void GenerateValuesList(TextWriter stream, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            _output.Initialize(stream);
            try
            {
                this.GenerateValuesList(this._output, dmlParams, dmlValues);
            }
            finally
            {
                this._output.DeInitialize();
            }
        }

        /// <summary>
        /// Writes one parenthesised tuple per row, joining rows with a comma and a line break. The
        /// row count comes from the first column, so every column needs at least that many values
        /// or indexing fails. Example: columns a=[1,2] and b=[x,y] give "(1, x), ", a new line,
        /// then "(2, y)" with the base FormatValue.
        /// </summary>
        public virtual void GenerateValuesList(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckDmlColumnListArgument(dmlValues);
            int rowsCount = dmlValues[0].Values.Count;
            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
            {
                if (rowIndex > 0)
                {
                    output.Write(Separator);
                    output.WriteLine();
                }
                output.Write(LeftBracket);
                for (int colIndex = 0; colIndex < dmlValues.Count; colIndex++)
                {
                    DmlColumnInfo currentColumnInfo = dmlValues[colIndex];
                    if (colIndex > 0)
                        output.Write(Separator);
                    FormatValue(output, dmlParams, currentColumnInfo, currentColumnInfo.Values[rowIndex]);
                }
                output.Write(RightBracket);
            }
        }
        #endregion Values List

        #region FormatValue
        /// <summary>
        /// Formats one value through the same FormatValue the generators use, without the
        /// formatter.
        /// </summary>
        public string FormatValue(DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value)
        {
            try
            {
                _output.Initialize();
                FormatValue(_output, dmlParams, dmlColumn, value);
                return _output.ToString();
            }
            finally
            {
                _output.DeInitialize();
            }
        }
        #endregion FormatValue

        #region Generate Query
        /// <summary>
        /// Overridable entry that writes the full statement; a dialect can write its own prefix and
        /// call the four-argument overload with skipClauseFormat true.
        /// </summary>
        protected virtual void GenerateInsert(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.GenerateInsert(output, false, dmlParams, dmlValues);
        }

        /// <summary>
        /// With skipClauseFormat true, the parameter check, the clause type and the INSERT INTO
        /// prefix are all skipped, so the caller is left to write the prefix and set the clause
        /// type.
        /// </summary>
        protected void GenerateInsert(OutputProvider output, bool skipClauseFormat, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            if (!skipClauseFormat)
            {
                CheckDmlParameters(dmlParams);
                this._clauseType = ClauseType.Insert;

                output.Write(InsertFormat);
                output.Write(dmlParams.ObjectFullName);
            }

            // An ObjectColumnsCount of -1 omits the column list entirely; any other value lets
            // FormatColumns choose between an explicit list and an asterisk.
            if (dmlParams.ObjectColumnsCount != -1)
            {
                output.Write(LeftBracket);
                output.Write(FormatColumns(dmlValues, dmlParams.ObjectColumnsCount));
                output.Write(RightBracket);
            }

            bool hasNulls = false;
            // A non-empty CustomValuesClause is written verbatim after VALUES and replaces the
            // generated tuple.
            if (string.IsNullOrEmpty(dmlParams.CustomValuesClause))
            {
                // When no column carries any value, only INSERT INTO name(columns) is written,
                // with no VALUES part.
                if (this.CheckDmlValuesSetBegining(dmlValues))
                {
                    output.Write(ValuesFormat);

                    output.Write(LeftBracket);

                    output.BeginFormatValues();

                    try
                    {
                        // skipNulls is false, so null values are rendered like any other. Values
                        // are written column by column, so with one value per column the result is
                        // a single row tuple such as (1, x, 2).
                        this.FormatValues(output, dmlParams, dmlValues, false, ref hasNulls);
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
        /// Checks run before anything is written. If no column has a value, the method returns
        /// silently and the public overload yields an empty string.
        /// </summary>
        protected virtual void GenerateUpdate(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckDmlParameters(dmlParams);
            this.CheckDmlColumnListArgument(dmlValues);
            this._clauseType = ClauseType.Update;

            if (!this.CheckDmlValuesSetBegining(dmlValues))
                return;

            output.Write(Update);
            output.Write(dmlParams.ObjectFullName);

            // SET is written before WHERE and both read the same list: non-conditional columns
            // become assignments, and conditional ones become the filter.
            GenerateSetForUpdate(output, dmlParams, dmlValues);

            this.GenerateWhere(output, dmlParams, dmlValues);
        }

        /// <summary>
        /// Writes col = value for each non-conditional column. When the list has exactly one
        /// column, that column is written even if conditional, so it is both assigned and filtered.
        /// Example: a (5), conditional id (1) and b (x) trace to " SET a = 5, b = x", and
        /// GenerateWhere then adds " WHERE id = 1".
        /// </summary>
        protected void GenerateSetForUpdate(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
             output.Write(SetFormat);

            bool hasNulls = false;
            output.BeginFormatValues();

            try
            {
                foreach (DmlColumnInfo col in dmlValues)
                {
                    // hasNulls here only records that an assignment has already been written. The
                    // comma goes before the next non-conditional column, never before a skipped
                    // conditional one.
                    if (hasNulls && col.IsConditional == false)
                    {
                        output.Write(Separator);
                        hasNulls = false;
                    }

                    if (col.IsConditional == false || dmlValues.Count == 1)
                    {
                        for (int i = 0; i < col.Values.Count; i++)
                        {
                            output.BeginFormatValue();
                            try
                            {
                                FormatColumnValue(output, dmlParams, col, col.Values[i]);
                            }
                            finally
                            {
                                output.EndFormatValue();
                            }
                        }
                        hasNulls = true;
                    }
                }
            }
            finally
            {
                output.EndFormatValues();
            }
        }

        protected virtual void GenerateDelete(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckDmlParameters(dmlParams);
            this._clauseType = ClauseType.Delete;

            // An absent or empty list means no filter at all, so the whole table is cleared with
            // TRUNCATE TABLE. The keyword comes from the static field and, unlike DeleteFormat,
            // cannot be overridden.
            if ((dmlValues == null) || (dmlValues.Count == 0))
            {
                output.Write(DmlGenerator.Truncate);
                output.Write(dmlParams.ObjectFullName);
            }
            else
            {
                output.Write(DeleteFormat);
                output.Write(dmlParams.ObjectFullName);
                // If no column is conditional, GenerateCondition writes nothing, and the statement
                // stays a bare DELETE FROM name that affects every row.
                this.GenerateWhere(output, dmlParams, dmlValues);
            }
        }

        /// <summary>
        /// An ObjectColumnsCount of -1 selects *. Otherwise the de-duplicated selectable columns
        /// are listed, because the asterisk shortcut by count applies only to INSERT.
        /// </summary>
        protected virtual void GenerateSelect(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            CheckDmlParameters(dmlParams);
            this.CheckDmlColumnListArgument(dmlValues);
            this._clauseType = ClauseType.Select;

            string objectName = dmlParams.ObjectFullName;
            output.Write(SelectFormat);
            output.Write(FormatColumns(dmlValues, dmlParams.ObjectColumnsCount));
            output.Write(string.Format(FromFormat, objectName));

            // A non-empty CustomWhereClause replaces the generated condition entirely and is
            // written as given.
            if (!string.IsNullOrEmpty(dmlParams.CustomWhereClause))
            {
                output.Write(WhereFormat);
                output.Write(dmlParams.CustomWhereClause);
            }
            else
                this.GenerateWhere(output, dmlParams, dmlValues);

            // GenerateOrderBy switches the clause type to OrderBy, so after a SELECT the field no
            // longer reads Select. Running it last means value formatting in WHERE still sees
            // Select.
            string orderBy = this.GenerateOrderBy(dmlValues);
            if (!string.IsNullOrEmpty(orderBy))
                output.Write(orderBy);
        }
        #endregion Generate Query

        #region Custom column values
        /// <summary>
        /// GetColumnList uses this to drop duplicates; the base relies on DmlColumnInfo.Equals.
        /// </summary>
        protected virtual bool ColumnInfoEquals(DmlColumnInfo lhsColumnInfo, DmlColumnInfo rhsColumnInfo)
        {
            return lhsColumnInfo.Equals(rhsColumnInfo);
        }

        /// <summary>
        /// The rules apply in order: no columns gives an empty string, and -1 gives *. For INSERT,
        /// a de-duplicated selectable list whose size equals objectColumnsCount also gives *.
        /// Example: an INSERT with objectColumnsCount 3 and three distinct selectable columns
        /// yields *, while two of three yield "a, b". Expression columns are written raw, and the
        /// others go through FormatColumn.
        /// </summary>
        protected string FormatColumns(IList<DmlColumnInfo> dmlColumns, int objectColumnsCount)
        {
            if (dmlColumns.Count == 0)
                return string.Empty;
            else if (objectColumnsCount == -1)
                return DmlGenerator.Asterix;
            else
            {
                StringBuilder retval = new StringBuilder(256);
                List<DmlColumnInfo> columnList = GetColumnList(dmlColumns);
                if (this._clauseType == ClauseType.Insert && columnList.Count > 0 && columnList.Count == objectColumnsCount)
                    return DmlGenerator.Asterix;

                foreach (DmlColumnInfo col in columnList)
                {
                    if (retval.Length > 0)
                        retval.Append(Separator);

                    if (col.IsExpression)
                        retval.Append(col.Expression);
                    else
                        retval.Append(FormatColumn(col));
                }

                return retval.ToString();
            }
        }

        /// <summary>
        /// Keeps only selectable columns and, among columns equal per ColumnInfoEquals, only the
        /// first. Each candidate is compared with every kept column, so the cost grows with the
        /// square of the list size.
        /// </summary>
        protected List<DmlColumnInfo> GetColumnList(IList<DmlColumnInfo> dmlColumns)
        {
            List<DmlColumnInfo> retval = new List<DmlColumnInfo>(dmlColumns.Count);
            foreach (DmlColumnInfo columnInfo in dmlColumns)
                if (columnInfo.IsSelectable && !retval.Exists(currentColumnInfo =>
                                                                                          this.ColumnInfoEquals(currentColumnInfo, columnInfo)))
                {
                    retval.Add(columnInfo);
                }
            return retval;
        }

        /// <summary>
        /// Flattens values column by column into one comma-separated run. With skipNulls, values
        /// that MiscUtils.IsNull reports as null are left out and hasNulls is set to true. It is
        /// never reset here, so callers start it at false.
        /// </summary>
        protected void FormatValues(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues, bool skipNulls, ref bool hasNulls)
        {
            bool needsComma = false;

            foreach (DmlColumnInfo col in dmlValues)
                for (int i = 0; i < col.Values.Count; i++)
                {
                    object value = col.Values[i];
                    if (skipNulls && MiscUtils.IsNull(value))
                    {
                        hasNulls = true;
                        continue;
                    }

                    if (needsComma)
                    {
                        output.Write(DmlGenerator.Separator);
                        // The break depends on the value index within the current column, not on
                        // the overall position. Values 5, 10 and so on of a column start a new
                        // line, while a single-row insert, where every index is 0, stays on one
                        // line.
                        if (i > 0 && i % 5 == 0)
                            output.WriteLine();
                    }

                    output.BeginFormatValue();
                    try
                    {
                        this.FormatValue(output, dmlParams, col, value);

                    }
                    finally
                    {
                        output.EndFormatValue();
                    }

                    needsComma = true;
                }
        }

        protected virtual string FormatColumn(DmlColumnInfo dmlColumn)
        {
            return dmlColumn.ColumnName;
        }

        /// <summary>
        /// The base writes value.ToString() unchanged. Overrides receive the column, so rendering
        /// can depend on it and on ClauseType.
        /// </summary>
        protected virtual void FormatValue(OutputProvider output, DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value)
        {
            output.Write(value.ToString());
        }
        #endregion Custom column values

        #region Where
        protected void GenerateWhere(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            this.GenerateCondition(output, true, dmlParams, dmlValues);
        }

        /// <summary>
        /// Builds the filter from conditional columns only, grouped by ColumnName. When a name
        /// repeats, the later column's values are appended to the first column's Values list, which
        /// changes the caller's DmlColumnInfo object. When no column is conditional, nothing is
        /// written, not even WHERE.
        /// </summary>
        protected void GenerateCondition(OutputProvider output, bool writeWhereFormat, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
        {
            if (dmlValues.Count == 0)
                return;

            Dictionary<string, DmlColumnInfo> conditionList = new Dictionary<string, DmlColumnInfo>(5);
            foreach (DmlColumnInfo dmlColumn in dmlValues)
            {
                if (!dmlColumn.IsConditional)
                    continue;

                if (!conditionList.ContainsKey(dmlColumn.ColumnName))
                    conditionList[dmlColumn.ColumnName] = dmlColumn;
                else
                {
                    foreach (object value in dmlColumn.Values)
                        conditionList[dmlColumn.ColumnName].Values.Add(value);
                }                
            }

            if (conditionList.Count == 0)
                return;

            if (writeWhereFormat)
                output.Write(WhereFormat);
            string[] columnNames = new string[conditionList.Keys.Count];
            conditionList.Keys.CopyTo(columnNames, 0);
            // One column with several values becomes an IN list; every other case becomes row-wise
            // equality groups.
            if (columnNames.Length == 1 && conditionList[columnNames[0]].Values.Count > 1)
            {
                bool hasNulls = false;
                bool hasValues = false;
                List<DmlColumnInfo> temp = new List<DmlColumnInfo>(1);
                temp.Add(conditionList[columnNames[0]]);
                // Values are first formatted into a separate buffer with nulls skipped, so the IN
                // list is written only if a non-null value remains. Example: id with [1, null, 3]
                // produces "id IN(1, 3) OR id IS NULL". All nulls give just "id IS NULL".
                OutputProvider output2 = new OutputProvider(new StringBuilder(1024));
                this.FormatValues(output2, dmlParams, temp, true, ref hasNulls);
                if (output2.Length > 0)
                {
                    hasValues = true;
                    output.Write(columnNames[0]);
                    output.Write(InFormat);
                    output.Write(LeftBracket);
                    output.Write(output2.ToString());
                    output.Write(RightBracket);
                }

                if (hasNulls)
                {
                    if (hasValues)
                        output.Write(OrFormat);

                    GenerateEquals(output, dmlParams, temp[0], null, false);
                }
            }
            else
            {
                // The row count is taken from the first conditional column, so each other
                // conditional column needs at least as many values. Example: id [1, 2] and ver [7,
                // 8] produce "id = 1 AND ver = 7 OR id = 2 AND ver = 8", and a single value gives
                // "id = 1".
                for (int i = 0; i < conditionList[columnNames[0]].Values.Count; i++)
                {
                    if (i > 0)
                        output.Write(OrFormat);

                    for (int j = 0; j < columnNames.Length; j++)
                    {
                        if (j > 0)
                        {
                            // A line break precedes AND before the 5th, 10th and later columns of
                            // a group.
                            if (j % 5 == 0)
                                output.WriteLine();
                            output.Write(AndFormat);
                        }

                        GenerateEquals(output, dmlParams, conditionList[columnNames[j]], conditionList[columnNames[j]].Values[i], false);
                    }
                }
            }
        }

        /// <summary>
        /// Null values become name IS NULL, because name = NULL never matches in SQL. With
        /// useFormat true only the bare value would be written, but every caller shown passes
        /// false.
        /// </summary>
        private void GenerateEquals(OutputProvider output, DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value, bool useFormat)
        {
            if (useFormat)
                FormatValue(output, dmlParams, dmlColumn, value);
            else
            {
                string columnName = dmlColumn.ColumnName;
                if (MiscUtils.IsNull(value))
                {
                    output.Write(columnName);
                    output.Write(IsNull);
                }
                else
                    FormatColumnValue(output, dmlParams, dmlColumn, value);
            }
        }

        /// <summary>
        /// The column name is written as stored, not through FormatColumn, both in SET and in
        /// WHERE.
        /// </summary>
        private void FormatColumnValue(OutputProvider output, DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value)
        {
            output.Write(dmlColumn.ColumnName);
            output.Write(" = ");
            FormatValue(output, dmlParams, dmlColumn, value);
        }
        #endregion Where

        /// <summary>
        /// Collects orderable columns by name, keeping the first of each, and joins their names.
        /// With none it returns an empty string, so the caller writes nothing. Example: orderable
        /// a, b, a gives " ORDER BY a, b".
        /// </summary>
        protected string GenerateOrderBy(IList<DmlColumnInfo> dmlColumns)
        {
            this._clauseType = ClauseType.OrderBy;
            StringBuilder retval = new StringBuilder(256);
            Dictionary<string, DmlColumnInfo> orders = new Dictionary<string, DmlColumnInfo>(dmlColumns.Count);
            foreach (DmlColumnInfo dmlColumn in dmlColumns)
                if (dmlColumn.IsOrderable)
                    if (!orders.ContainsKey(dmlColumn.ColumnName))
                        orders.Add(dmlColumn.ColumnName, dmlColumn);

            foreach (DmlColumnInfo dmlColumn in orders.Values)
            {
                if (retval.Length > 0)
                    retval.Append(Separator);
                retval.Append(dmlColumn.ColumnName);
            }

            return (retval.Length == 0 ? string.Empty : string.Format(CultureInfo.InvariantCulture, OrderByFormat, retval.ToString()));
        }

        /// <summary>
        /// Throws only for a null or empty ObjectFullName; a null dmlParams fails on the property
        /// access instead.
        /// </summary>
        private static void CheckDmlParameters(DmlParameters dmlParams)
        {
            if (string.IsNullOrEmpty(dmlParams.ObjectFullName))
                throw new ArgumentException("Object name is null or empty.");
        }

        private void CheckDmlColumnListArgument(IList<DmlColumnInfo> dmlValues)
        {
            if ((dmlValues == null) || (dmlValues.Count == 0))
                throw new ArgumentException("Argument 'DmlColumnList' cannot be empty.");
        }

        /// <summary>
        /// Returns true as soon as any column has a non-null, non-empty Values list. Columns with
        /// null Values are passed over rather than failing.
        /// </summary>
        private bool CheckDmlValuesSetBegining(IList<DmlColumnInfo> dmlValues)
        {
            if (dmlValues.Count == 0)
                return false;

            foreach (DmlColumnInfo col in dmlValues)
                if (col.Values != null && col.Values.Count > 0)
                    return true;

            return false;
        }

        /// <summary>
        /// Wraps InvalidCastException and OverflowException as FormatException, so callers catch
        /// one type. A FormatException thrown by Convert already has that type and passes through
        /// unchanged.
        /// </summary>
        protected static DateTime ConvertToDateTime(Object value)
        {
            try
            {
                return Convert.ToDateTime(value);
            }
            catch (InvalidCastException iclEx)
            {
                throw new FormatException(iclEx.Message, iclEx);
            }
            catch (OverflowException ofEx)
            {
                throw new FormatException(ofEx.Message, ofEx);
            }
        }
    }
}
#pragma warning restore 1591
