/*
 * Turns database objects into SQL script text for a requested content type. The public Generate
 * checks the collection, lets a subclass write a prequel, then appends each object's script, with
 * a blank line between scripts. For each object, the object is first described through the
 * container's describer. It is then dispatched by content type. DDL paths prefer the comparison
 * service: they diff the object against nothing, against an empty object, or against a copy of its
 * table with one index or check constraint removed, and they fall back to the object's own DDL
 * text. DML paths fill templates from the table's columns. Collaborators come from the IoC
 * container: the formatter and name converter in the constructor, the DML generator and
 * synchronization options lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.DbObjectControllers
{
    /// <summary>
    /// Base class of script generation providers.
    /// </summary>
    public abstract class SqlScriptGenerator : ISqlScriptGenerator
    {
        protected const string DefaultValueKeyword = "DEFAULT";

        /// <summary>
        /// Leading tokens for column lists. The first entry is indented by two spaces and each
        /// later entry starts with " ," so that every column sits on its own line.
        /// GenerateUpdateOrDelete also uses both tokens for its SET and WHERE lists.
        /// </summary>
        protected const string InsertStatementListIndentFirst = "  ";
        protected const string InsertStatementListIndentNext = " ,";
        /// <summary>
        /// Trailing column comment: {0} is the column name, {1} the type string, and {2} is either
        /// empty or " NOT NULL", whose leading space GenerateColumnComment supplies.
        /// </summary>
        protected const string CommentsFormat = "-- {0} - {1}{2}";
        protected const string ColumnNotNullTag = "NOT NULL";

        /// <summary>
        /// Filled by GenerateInsert: {0} is the table name from GetDbObjectName, {1} the column
        /// list and {2} the value list. Each list already ends with a line break from AppendLine,
        /// so the closing parenthesis lands on its own line.
        /// </summary>
        protected const string InsertStatementPattern =
            "INSERT INTO {0}\r\n" +
            "(\r\n{1})\r\n" +
            "VALUES\r\n" +
            "(\r\n{2});";
        /// <summary>
        /// {1} is the WHERE condition and {2} the SET list. This order matches the single argument
        /// order that GenerateUpdateOrDelete passes to both this pattern and the delete pattern.
        /// </summary>
        protected const string UpdateStatementPattern =
            "UPDATE {0} \r\n" +
            "SET\r\n" +
            "{2}\r\n" +
            "WHERE\r\n" +
            "{1}\r\n;";
        /// <summary>
        /// Uses only {0} and {1}. The SET list, passed as a third argument, is ignored by
        /// string.Format.
        /// </summary>
        protected const string DeleteStatementPattern =
            "DELETE FROM {0}\r\n" +
            "WHERE\r\n" +
            "{1}\r\n;";

        #region Fields

        /// <summary>
        /// Cached after the first read of SynchronizationOptions. It stays null while no
        /// IComparisonService is registered.
        /// </summary>
        ISchemaComparisonOptions _synchronizationOptions;
        /// <summary>
        /// Options of a script generation.
        /// </summary>
        GenerateAsOptionGroup _options;
        /// <summary>
        /// Filled by the DmlGenerator getter on first read unless assigned through the setter.
        /// </summary>
        private IDmlGenerator _dmlGenerator;
        private readonly IIocContainer _container;
        private ISchemaObjectNameConverter _nameConverter;
        private ICodeFormatter _codeFormatter;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlScriptGenerator"/> class.
        /// </summary>
        /// <param name="container">IoC container instance.</param>
        protected SqlScriptGenerator (IIocContainer container)
        {
            // The container must be non-null, because both resolutions below call it immediately.
            _container = container;

            _codeFormatter = _container.Resolve<ICodeFormatter>();
            _nameConverter = _container.Resolve<ISchemaObjectNameConverter>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns or sets a <see cref="DmlGenerator"/> instance. Solution wide instance.
        /// </summary>
        public IDmlGenerator DmlGenerator
        {
            get
            {
                // Resolves once and caches the result. If the setter assigns null, the next read
                // resolves from the container again.
                if (_dmlGenerator == null)
                {
                    _dmlGenerator = _container.Resolve<IDmlGenerator>();
                }
                return _dmlGenerator;
            }
            set { _dmlGenerator = value; }
        }

        /// <summary>
        /// Gets <see cref="IIocContainer"/> instance.
        /// </summary>
        protected IIocContainer Container
        {
            get { return _container; }
        }

        /// <summary>
        /// Gets <see cref="ISchemaObjectNameConverter"/> instance used to convert and validate object names.
        /// </summary>
        protected ISchemaObjectNameConverter NameConverter
        {
            get { return _nameConverter; }
            private set { _nameConverter = value; }
        }

        /// <summary>
        /// Gets <see cref="ICodeFormatter"/> instance used to format scripts.
        /// </summary>
        protected ICodeFormatter CodeFormatter
        {
            get { return _codeFormatter; }
            private set { _codeFormatter = value; }
        }

        /// <summary>Gets value of default date and time.</summary>
        protected virtual string DateTimeTypeDefaultValue
        {
            get { return "GETDATE()"; }
        }

        /// <summary>
        /// Gets the synchronization options.
        /// </summary>
        /// <value>The synchronization options.</value>
        protected ISchemaComparisonOptions SynchronizationOptions
        {
            get
            {
                // Options are created only when a container exists and registers
                // IComparisonService; otherwise this returns null. The DDL methods read it only
                // inside branches that have already checked that registration.
                if ((_synchronizationOptions == null) && (_container != null) && _container.IsRegistered<IComparisonService>())
                {
                    _synchronizationOptions = CreateSynchronizationOptions();
                    // Tuning runs once, right after creation. Because the instance is cached and
                    // shared by every later call, changes made to it, such as the temporary switch
                    // in GetCreateText, are seen by all users until restored.
                    TuneSynchronizationOptions(_synchronizationOptions);
                }
                return _synchronizationOptions;
            }
        }

        /// <summary>
        /// Options of a script generation.
        /// </summary>
        protected GenerateAsOptionGroup Options
        {
            get
            {
                // A new group starts with its field defaults, so for example UseSchemaNamePrefix
                // and UseCreateOrReplace are true unless changed later.
                if (_options == null)
                {
                    _options = new GenerateAsOptionGroup();
                }
                return _options;
            }
        }

        /// <summary>
        /// Gets a string used as a terminator for an individual SQL statements in a batch.
        /// </summary>
        protected virtual string InterstatementSeparator
        {
            // The base supplies no terminator; subclasses override it to give a dialect's own.
            get { return string.Empty; }
        }

        #endregion

        #region ISqlScriptGenerator Members

        /// <summary>
        /// Generates a script for specified db objects as specified content type.
        /// </summary>
        /// <param name="dbObjects">One or more db objects which need script generation.</param>
        /// <param name="contentType">Specifies how the generation will be done.</param>
        /// <returns>A string which contains generated script for the specified objects.</returns>
        public string Generate(ICollection<IDbObject> dbObjects, GenerateContentType contentType)
        {
            // A null collection throws ArgumentNullException and an empty one throws
            // ArgumentException, so any returned script covers at least one object.
            if (dbObjects == null)
            {
                throw new ArgumentNullException("dbObjects");
            }
            if (dbObjects.Count == 0)
            {
                throw new ArgumentException("dbObjects");
            }

            var result = new StringBuilder();

            // PreGenerate runs once for the whole batch, before any object. The CRUD stored
            // procedure type skips it.
            if (contentType != GenerateContentType.CrudStoredProcedures)
            {
                PreGenerate(dbObjects, contentType, result);
            }

            foreach (var dbObject in dbObjects)
            {
                // A null element throws only when it is reached. The scripts already built for
                // earlier elements are discarded with the builder.
                if (dbObject == null)
                {
                    throw new ArgumentNullException("dbObject");
                }
                // Two line breaks go in only between non-empty pieces. For example, objects A and
                // B with no prequel give "A", a blank line, then "B"; if A's script is empty, no
                // break precedes B.
                if (result.Length > 0)
                {
                    result.AppendLine().AppendLine();
                }
                result.Append(Generate(dbObject, contentType));
            }

            return result.ToString();
        }

        /// <summary>
        /// A method allows to sets up a prequel of an output script.
        /// </summary>
        /// <param name="dbObjects">Db objects which need to be generated.</param>
        /// <param name="contentType">Specifies how generation will be done.</param>
        /// <param name="script">An output script on which performs actions.</param>
        protected virtual void PreGenerate(ICollection<IDbObject> dbObjects, GenerateContentType contentType, StringBuilder script)
        {
        }

        /// <summary>
        /// Generates a script for specified db object as specified content type.
        /// </summary>
        /// <param name="dbObject">According <see cref="IDbObject"/> instance.</param>
        /// <param name="contentType">Specifies how the generation will be done.</param>
        /// <returns>
        /// A string, for example if 'Create' a Create ddl script will be returned.
        /// </returns>
        protected virtual string Generate(IDbObject dbObject, GenerateContentType contentType)
        {
            if (dbObject == null)
            {
                throw new ArgumentNullException("dbObject");
            }
            // Describing comes before dispatch so that the object's children, such as columns, are
            // loaded when the generators below read them. DropObjects skips describing inside
            // DescribeDbObject.
            DescribeDbObject(dbObject, contentType);

            switch (contentType)
            {
                case GenerateContentType.CreatableObjects:
                    // CreatableObjects and Alter both emit create text. Formatting depends on
                    // NeedFormat, which is true in the base class.
                    return (NeedFormat(dbObject)) ? _codeFormatter.FormatText(GetCreateText(dbObject)) : GetCreateText(dbObject);
                case GenerateContentType.Alter:
                    return (NeedFormat(dbObject)) ? _codeFormatter.FormatText(GetCreateText(dbObject)) : GetCreateText(dbObject);
                case GenerateContentType.DropObjects:
                    // Drop text is always formatted, regardless of NeedFormat.
                    return _codeFormatter.FormatText(GetDropText(dbObject));
                case GenerateContentType.DropAndCreate:
                    return (NeedFormat(dbObject)) ? _codeFormatter.FormatText(GetDropAndCreateText(dbObject)) : GetDropAndCreateText(dbObject);
                case GenerateContentType.Select:
                    // The DML types need a table. CheckAndCast throws ArgumentException naming the
                    // script type when the object is not an IDbTable.
                    IDbTable tableSelect = CheckAndCast(dbObject, "Select");
                    return _codeFormatter.FormatText(GenerateSelect(tableSelect));
                case GenerateContentType.Insert:
                    IDbTable tableInsert = CheckAndCast(dbObject, "Insert");
                    // Insert, InsertUpdateStoredProcedure, Update and Delete results skip the
                    // formatter and keep the layout built here, including the trailing column
                    // comments.
                    return GenerateInsert(tableInsert);
                case GenerateContentType.InsertUpdateStoredProcedure:
                    IDbTable tableInsertUpdateStoredProcedure = CheckAndCast(dbObject, "InsertUpdateStoredProcedure");
                    return GenerateInsertUpdateStoredProcedure(tableInsertUpdateStoredProcedure);
                case GenerateContentType.Update:
                case GenerateContentType.Delete:
                    IDbTable tableUpdateDelete = CheckAndCast(dbObject, "Update/Delete");
                    // Update and Delete share one generator; the flag picks the delete pattern.
                    return GenerateUpdateOrDelete(tableUpdateDelete,
                                                  contentType == GenerateContentType.Delete);
                case GenerateContentType.GenerateExecute:
                    return _codeFormatter.FormatText(GenerateExecute(dbObject));
                case GenerateContentType.DbAlter:
                    return _codeFormatter.FormatText(GetAlterText(dbObject));
                case GenerateContentType.CrudStoredProcedures:
                    return _codeFormatter.FormatText(GetCrudText(dbObject));
                default:
                    throw new InvalidOperationException(@"Unknown the value of content type.");
            }
        }

        /// <summary>
        /// Checks a sense of running a format.
        /// </summary>
        /// <param name="dbObject"><see cref="IDbObject"/> instance.</param>
        /// <returns>True, if a format is required, otherwise false.</returns>
        protected virtual bool NeedFormat(IDbObject dbObject)
        {
            // Only the CreatableObjects, Alter and DropAndCreate branches consult this. A subclass
            // can return false for an object to keep its text unformatted.
            return true;
        }

        #endregion

        #region Methods

        #region Protected

        /// <summary>
        /// Creates the synchronization options.
        /// </summary>
        /// <returns><see cref="ISchemaComparisonOptions"/> instance.</returns>
        protected virtual ISchemaComparisonOptions CreateSynchronizationOptions()
        {
            // The options come from the comparison service's own container, not from this
            // generator's container.
            return _container
                .Resolve<IComparisonService>()
                .Container.Resolve<ISchemaComparisonOptions>();
        }

        /// <summary>
        /// Fix the synchronizationOptions
        /// </summary>
        /// <param name="options">The options.</param>
        protected virtual void TuneSynchronizationOptions(IOptionGroup options)
        {
            // Delegates to a helper resolved from the container. SynchronizationOptions calls this
            // once, right after creating the options.
            _container.Resolve<IDbObjectScriptGenerationHelper>().TuneSynchronizationOptions(options);
        }

        /// <summary>
        /// Generates an execute script for a specified db object.
        /// <param name="dbObject">Name of a db object.</param>
        /// </summary>
        /// <returns>An execute ddl script.</returns>
        protected virtual string GenerateExecute(IDbObject dbObject)
        {
            // The base yields an empty string, so GenerateExecute passes empty text to the
            // formatter unless a subclass overrides this.
            return string.Empty;
        }

        /// <summary>
        /// Gets the script for the alteration dbObject
        /// </summary>
        /// <param name="dbObject">an instance of the dbObject for which we need to generate alter script</param>
        /// <returns>Alter script</returns>
        protected virtual string GetAlterText(IDbObject dbObject)
        {
            // The object builds its own alter text from a null first argument and the generation
            // Options.
            return dbObject.GetAlterText(null, Options);
        }

        /// <summary>
        /// The app-code must describe its child core-objects.
        /// Thereby, it is possible to get access to all their properties from anywhere of the script-generation-code.
        /// </summary>
        protected virtual void DescribeDbObject(IDbObject dbObject, GenerateContentType type)
        {
            // Dropping needs no loaded children, so describing is skipped.
            if (type == GenerateContentType.DropObjects)
            {
                return;
            }

            var describer = _container.Resolve<IDbObjectDescriber>();
            if (dbObject is IDbTable)
            {
                switch (type)
                {
                    case GenerateContentType.Select:
                    case GenerateContentType.Insert:
                    case GenerateContentType.InsertUpdateStoredProcedure:
                    case GenerateContentType.Update:
                    case GenerateContentType.Delete:                        
                        // For table DML, every describing group except "Column" and
                        // "IndexConstraint" is cancelled. That keeps the describe to the columns
                        // and key data the DML builders read. Table CreatableObjects and other
                        // types add no handler, so they get a full describe.
                        describer.GroupDescribing += (s, e) => e.Cancel = (e.GroupName != "Column") && (e.GroupName != "IndexConstraint");
                        break;
                }
            } 
            else if (dbObject is IDbProcedure)
            {
                // Procedures are described with the "UseExtendedDescribe" option set to true.
                describer.Options = new GenericOptions(new KeyValuePair<string, object>("UseExtendedDescribe",true));
            }

            // Runs for every type except DropObjects, including objects that are neither tables
            // nor procedures, which use the describer's default settings.
            describer.DescribeSingleObject(dbObject);
        }

        #endregion Protected

        #region Private helpers

        /// <summary>
        /// Generates a text for select operator for  a specified table.
        /// </summary>
        /// <param name="dbTable">Name of a table.</param>
        /// <returns>A text of a select operation.</returns>
        protected virtual string GenerateSelect(IDbTable dbTable)
        {
            // Builds a single-line query such as "SELECT Id, Name FROM <name>;". The name comes
            // from GetDbObjectName, so it follows the schema-prefix option. The cast below
            // requires the table to be a DbObject.
            var sb = new StringBuilder();
            sb.Append("SELECT ");
            for (int i = 0; i < dbTable.Columns.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                // Each column name has its quotes cut, bad characters escaped and quotes re-added
                // if the name converter requires them.
                sb.Append(NameConverter.Validate(dbTable.Columns[i].Name, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded));
            }
            sb.Append(" FROM ");
            sb.Append(GetDbObjectName((DbObject)dbTable));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Maps a column name to a parameter identifier of the same length. Letters, '_' and '#'
        /// are allowed anywhere; digits, '$' and '@' are allowed only after the first character;
        /// anything else becomes '_'. For example, "2nd col-x" becomes "_nd_col_x".
        /// </summary>
        private static string ConvertingToCorrectName(string name)
        {            
            var result = new StringBuilder(name);

            for (int i = 0; i < result.Length; i++)
            {
                char ch = result[i];
                bool isInvalidChar = (!char.IsLetter(ch)) && (ch != '_') && (ch != '#');

                if (isInvalidChar && i > 0)
                {
                    // Past the first position, a character that failed the letter, '_' and '#'
                    // test is checked again and kept if it is a digit, '$' or '@'.
                    isInvalidChar = (ch < '0' || ch > '9') && (ch != '$') && (ch != '@');
                }

                if (isInvalidChar)
                {
                    result[i] = '_';
                }
            }

            return result.ToString();
        }
        /// <summary>
        /// Builds a CREATE PROCEDURE named "&lt;table&gt;_IU" that takes one parameter per column.
        /// The procedure updates the row if it already exists and otherwise inserts it. A row
        /// exists if it matches on the first primary-key column, or on all columns when there is no
        /// key.
        /// </summary>
        protected string GenerateInsertUpdateStoredProcedure(IDbTable table)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            // Schema and table are validated separately and joined with a dot. Here the schema is
            // always included, whatever UseSchemaNamePrefix says.
            string qualifiedTableName = string.Format(culture, @"{0}.{1}",
                NameConverter.Validate(table.SchemaName, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded),
                NameConverter.Validate(table.Name, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded));
            // Separator between list entries. It is set to null for the last column, and
            // Append(null) adds nothing, so the final entry has no trailing comma.
            string fieldSeparator = string.Format(",{0}", Environment.NewLine);

            // Placeholders: {0} procedure name, {1} parameter list, {2} IF EXISTS test, {3} and
            // {6} the table, {4} SET list, {5} WHERE condition, {7} insert columns, {8} insert
            // values.
            string template = @"CREATE PROCEDURE {0}
{1} AS
BEGIN
  {2}
    UPDATE {3} SET
{4}
    WHERE {5}
  ELSE
    INSERT INTO {6} (
{7})
    VALUES(
{8})
END";

            // Only DbColumn instances take part; other column implementations are dropped by
            // OfType.
            DbColumn[] columns = ((IDbColumnsContainer)table).Columns.OfType<DbColumn>().ToArray();
            // Only the first column flagged IsPrimary is treated as the key. With a composite key,
            // the other key columns are handled like ordinary columns.
            DbColumn primaryKeyColumn = columns.FirstOrDefault(c => c.IsPrimary);

            StringBuilder paramsSource = new StringBuilder();
            StringBuilder updateSource = new StringBuilder();
            StringBuilder insertTargetSource = new StringBuilder();
            StringBuilder insertValusSource = new StringBuilder();
            StringBuilder checkExistCondition = new StringBuilder();

            if (primaryKeyColumn != null)
            {                
                // The key column's name goes through Validate without option flags, as do the
                // column names in the loop. The parameter name comes from ConvertingToCorrectName,
                // for example "Id = @Id".
                checkExistCondition.AppendFormat(culture, "{0} = @{1}",
                                                    NameConverter.Validate(primaryKeyColumn.Name),
                                                    ConvertingToCorrectName(primaryKeyColumn.Name));
            }

            for (int i = 0; i < columns.Length; i++)
            {
                string validatedName = NameConverter.Validate(columns[i].Name);
                string correctColumnName = ConvertingToCorrectName(columns[i].Name);

                if (i == columns.Length - 1)
                {
                    fieldSeparator = null;
                }

                paramsSource.AppendFormat(culture, "  @{0} {1}", correctColumnName, columns[i].DataType.GetTypeString()).Append(fieldSeparator);

                insertTargetSource.Append("      ").Append(validatedName).Append(fieldSeparator);
                insertValusSource.AppendFormat(culture, "      @{0}", correctColumnName).Append(fieldSeparator);

                // Without a key, every column joins the condition. For example, columns A and B
                // give "A = @A AND B = @B".
                if (primaryKeyColumn == null)
                {
                    checkExistCondition.Append(checkExistCondition.Length > 0 ? " AND " : string.Empty);
                    checkExistCondition.AppendFormat(culture, "{0} = @{1}", validatedName, correctColumnName);
                }

                // The key column is left out of SET. For example, with key Id and columns Id and
                // Name, the SET list is just "Name = @Name".
                if (columns[i] != primaryKeyColumn)
                {                    
                    // Here the comma is written before every entry after the first, so the SET
                    // list never ends in a comma, even when the key is the last column.
                    if (updateSource.Length > 0)
                    {
                        updateSource.Append(",").Append(Environment.NewLine);
                    }
                    updateSource.AppendFormat(culture, "      {0} = @{1}", validatedName, correctColumnName);
                }
            }

            // This existence test fills {2}, and the same condition text also fills the UPDATE's
            // WHERE clause in {5}.
            string checkExistantStatementTemplate = @"IF EXISTS
  (SELECT * FROM {0} WHERE {1})";

            // For a table Orders, the procedure name is Orders_IU, quoted if the converter
            // requires it. Parameter types come from each column's DataType.GetTypeString().
            return string.Format(culture, template,
                NameConverter.Validate(string.Format("{0}_IU", table.Name), ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded),
                paramsSource.ToString(),
                string.Format(culture, checkExistantStatementTemplate, qualifiedTableName, checkExistCondition),
                qualifiedTableName,         
                updateSource.ToString(),
                checkExistCondition.ToString(),
                qualifiedTableName,
                insertTargetSource.ToString(),
                insertValusSource.ToString());
        }

        /// <summary>
        /// Builds an INSERT with one line per allowed column. Each value line holds the column's
        /// default value followed by its comment, such as "&lt;default&gt; -- Qty - &lt;type&gt;
        /// NOT NULL".
        /// </summary>
        protected string GenerateInsert(IDbTable table)
        {
            StringBuilder insertTargetSource = new StringBuilder();
            StringBuilder insertValusSource = new StringBuilder();

            // The flag becomes true once the first allowed column is written; from then on, both
            // lists prefix entries with " ,".
            bool isFirstColumn = false;
            foreach (IDbColumn column in table.Columns)
            {
                // A rejected column is left out of both lists, so the two lists stay aligned. If
                // every column is rejected, both lists are empty.
                if (!IsColumnAllowed(column))
                {
                    continue;
                }

                if (isFirstColumn)
                {
                    insertTargetSource.Append(InsertStatementListIndentNext);
                    insertValusSource.Append(InsertStatementListIndentNext);
                }
                else
                {
                    isFirstColumn = true;
                    insertTargetSource.Append(InsertStatementListIndentFirst);
                    insertValusSource.Append(InsertStatementListIndentFirst);
                }

                insertTargetSource.AppendLine(NameConverter.Validate(column.Name, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded));
                insertValusSource.AppendLine(string.Format(
                    CultureInfo.InvariantCulture, "{0} {1}", GetColumnDefaultValue(column), GenerateColumnComment(column)));            
            }

            // The table name comes from GetDbObjectName, so it follows the schema-prefix option.
            return string.Format(CultureInfo.InvariantCulture, InsertStatementPattern,
                GetDbObjectName((DbObject)table), insertTargetSource, insertValusSource);
        }

        /// <summary>
        /// The base allows every column. An override filters columns from INSERT and from the
        /// UPDATE SET list; in GenerateUpdateOrDelete, primary-key columns bypass this filter.
        /// </summary>
        protected virtual bool IsColumnAllowed(IDbColumn column)
        {
            return true;
        }

        protected virtual string GenerateColumnComment(IDbColumn column)
        {
            // The cast requires a DbColumn and throws InvalidCastException for any other
            // IDbColumn.
            DbColumn dbColumn = (DbColumn)column;

            string notNullTag = string.Empty;
            if (!dbColumn.Nullable)
            {
                notNullTag = string.Format(CultureInfo.InvariantCulture, " {0}", ColumnNotNullTag);
            }
            var type = dbColumn.DataType;
            
            // For example, a nullable column Name gives "-- Name - <type>", and a non-null one
            // gives "-- Name - <type> NOT NULL".
            return string.Format(CultureInfo.InvariantCulture, CommentsFormat, 
                column.Name, type.GetTypeString(), notNullTag);
        }

        /// <summary>
        /// Primary-key columns feed the WHERE condition and non-key columns feed the SET list. Each
        /// entry is "column = default -- comment".
        /// </summary>
        protected virtual string GenerateUpdateOrDelete(IDbTable table, bool generateDelete)
        {
            StringBuilder setOrAssignmentSource = new StringBuilder();
            StringBuilder conditionSource = new StringBuilder();
            // Holds the builders the current column is written to. It is cleared and refilled for
            // each column.
            List<StringBuilder> targetSources = new List<StringBuilder>();

            foreach (DbColumn column in ((IDbColumnsContainer)table).Columns)
            {
                // Key columns are kept even when IsColumnAllowed rejects them, so the WHERE
                // condition still names them.
                if (!IsColumnAllowed(column) && !column.IsPrimary)
                {
                    continue;
                }

                targetSources.Clear();
                // A key column that is not auto-increment goes to both WHERE and SET. An
                // auto-increment key goes only to WHERE.
                if (column.IsPrimary)
                {
                    targetSources.Add(conditionSource);
                    if (!column.IsAutoIncrement)
                    {
                        targetSources.Add(setOrAssignmentSource);
                    }
                }
                else
                {
                    targetSources.Add(setOrAssignmentSource);
                }

                foreach (var targetSource in targetSources)
                {
                    // The first entry in a builder gets a two-space indent. Later entries start on
                    // a new line with " ," in SET or "  AND " in WHERE. For example, a
                    // non-auto-increment key Id plus a column Name give a SET of "  Id = …" then "
                    // ,Name = …".
                    if (targetSource.Length == 0)
                    {
                        targetSource.Append(InsertStatementListIndentFirst);
                    }
                    else
                    {
                        targetSource.AppendLine();
                        targetSource.Append((targetSource == setOrAssignmentSource) ? InsertStatementListIndentNext : "  AND ");
                    }

                    targetSource.Append(NameConverter.Validate(column.Name, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded));
                    targetSource.Append(" = ");
                    targetSource.Append(string.Format(
                        CultureInfo.InvariantCulture, "{0} {1}", GetColumnDefaultValue(column), GenerateColumnComment(column)));
                }
            }

            // With no key column, the condition falls back to the resource text
            // DbStringsRes.SearchCondition.
            if (conditionSource.Length == 0)
            {
                conditionSource.Append(DbStringsRes.SearchCondition);
            }

            // For DELETE, the SET list is built anyway but dropped by the pattern.
            string statementPattern = (generateDelete) ? DeleteStatementPattern : UpdateStatementPattern;
            return string.Format(CultureInfo.InvariantCulture, statementPattern,
                GetDbObjectName((DbObject)table), conditionSource, setOrAssignmentSource);
        }

        ///<summary>
        /// Gets the database object name.
        ///</summary>
        ///<param name="dbObject">A specified db object.</param>
        protected string GetDbObjectName(DbObject dbObject)
        {
            const bool needToAppendOwnerNameByDefault = false;

            var list = new List<string>();            
            // The false default is replaced in both branches below, so the prefix decision always
            // comes from one of the two option sources.
            var needToAppendSchemaName = needToAppendOwnerNameByDefault;

            if ((Container != null) && Container.IsRegistered<IComparisonService>())
            {
                // With a comparison service, "UseSchemaNamePrefix" is read from the
                // synchronization options, defaulting to true; otherwise the GenerateAsOptionGroup
                // field decides.
                needToAppendSchemaName = SytaTorUtils.GetOptionValue(SynchronizationOptions, "UseSchemaNamePrefix", true);
            }
            else
            {
                needToAppendSchemaName = Options.UseSchemaNamePrefix;
            }

            if (needToAppendSchemaName)
            {
                // The object's Owner is validated and prepended, not its SchemaName.
                list.Add(NameConverter.Validate(dbObject.Owner, ValidateOptions.CuttQuotes | ValidateOptions.EscapeIncorrectChars | ValidateOptions.AddQuotesIfNeeded));
            }
            list.Add(dbObject.GetNameWithSchema());

            // The parts are joined by the name converter. With the prefix on there are two parts,
            // owner and GetNameWithSchema(); with it off there is one.
            return NameConverter.Build(list.ToArray());
        }

        /// <summary>
        /// Gets the script for the drop and create specified dbObject
        /// </summary>
        /// <param name="dbObject">Specified dbObject.</param>
        /// <returns>Script (Drop + Create) of a specified dbObject</returns>
        protected virtual string GetDropAndCreateText(IDbObject dbObject)
        {
            if (_container.IsRegistered<IComparisonService>())
            {
                var comparisonService = _container.Resolve<IComparisonService>();
                var constraint = dbObject as DbCheckConstraint;
                if (constraint != null)
                {
                    return GetCheckContraintText(constraint, GenerateContentType.DropAndCreate, comparisonService);
                }

                var index = dbObject as DbIndex;
                if (index != null)
                {
                    return GetIndexScriptText(index, GenerateContentType.DropAndCreate, comparisonService);
                }

                // Two pairs are compared: (object, empty) and (empty, object). These mirror the
                // argument order GetCreateText uses for creation, (object, null), and GetDropText
                // uses for dropping, (null, object).
                var sourceDbObjects = new List<IDbObject>(2);
                var targetDbObjects = new List<IDbObject>(2);

                // The empty object copies the real object's name, owner, schema, type, connection
                // support and server information, so the two identify the same object.
                var emptyDbObject = new EmptyDbObject(_container, dbObject.Name, dbObject.Owner, dbObject.SchemaName,
                                                        dbObject.ObjectType,
                                                        dbObject.ConnectionSupport, dbObject.ServerInformation);
                
                sourceDbObjects.Add(dbObject);
                sourceDbObjects.Add(emptyDbObject);

                targetDbObjects.Add(emptyDbObject);
                targetDbObjects.Add(dbObject);

                // Only NotSupportedException falls through to the concatenation below; other
                // exceptions propagate.
                try
                {
                    return comparisonService.GetAlterScript(sourceDbObjects, targetDbObjects,
                                                                        SynchronizationOptions, true, false, true);
                }
                catch (NotSupportedException)
                { }
            }

            // The fallback calls GetDropText and GetCreateText, which may themselves try the
            // comparison service again before using the object's own text.
            return string.Format(CultureInfo.InvariantCulture, "{0}\r\n{1}", GetDropText(dbObject).ToString(), GetCreateText(dbObject).ToString());
        }

        /// <summary>
        /// Gets a default value of a specified column.
        /// </summary>
        /// <param name="column">An instance of a db column.</param>
        /// <returns>The default value of a specified column.</returns>
        protected virtual string GetColumnDefaultValue(IDbColumn column)
        {
            // Date-time columns get DateTimeTypeDefaultValue, which is "GETDATE()" in the base.
            // Other types are cast to DbColumnType, and that cast throws for any other type
            // implementation.
            if (column.DataType.IsDateTime)
            {
                return DateTimeTypeDefaultValue;
            }
            else
            {
                return ((DbColumnType)column.DataType).DefaultValue;
            }
        }

        /// <summary>
        /// Gets the default value of a specified parameter.
        /// </summary>
        /// <param name="parameter">An instance of a db parameter.</param>
        /// <returns>The default value.</returns>
        protected string GetParamDefaultValue(DbParameter parameter)
        {
            // The type is looked up by name through the subclass's GetColumnType. A date-time
            // default becomes a quoted literal of the current time, such as '<GetCurrentDateTime
            // text>'.
            var type = GetColumnType(parameter.DataType);
            if (type.IsDateTime)
            {
                return string.Format(CultureInfo.InvariantCulture, "'{0}'", GetCurrentDateTime(parameter.DataType));
            }
            else
            {
                return type.DefaultValue;
            }
        }

        /// <summary>
        /// Gets the current date and time formatted for a specified data type.
        /// </summary>
        /// <param name="dataType">Name of a data type.</param>
        /// <returns>The current date and time as a string.</returns>
        protected abstract string GetCurrentDateTime(string dataType);

        /// <summary>
        /// Gets the column type of specified type.
        /// </summary>
        /// <param name="typeName">Name of a type.</param>
        /// <returns>An instance of <see cref="DbColumnType"/> instance.</returns>
        protected abstract DbColumnType GetColumnType(string typeName);

        /// <summary>
        /// Gets a text of creation a specified db object.
        /// </summary>
        /// <param name="dbObject">Specified db object.</param>
        /// <returns>A text of the creation script.</returns>
        protected virtual string GetCreateText(IDbObject dbObject)
        {
            // Prefers the comparison service's creation script, made by comparing (object, null).
            // Without the service, or when it throws NotSupportedException, the object's own DDL
            // text with the generation Options is returned.
            if (_container.IsRegistered<IComparisonService>())
            {
                var comparisonService = _container.Resolve<IComparisonService>();
                var index = dbObject as DbIndex;
                if (index != null)
                {
                    return GetIndexScriptText(index, GenerateContentType.CreatableObjects, comparisonService);
                }
                // When the options support "UseCreateOrReplace", the shared synchronization option
                // is switched to Options.UseCreateOrReplace for this call. The finally below puts
                // the saved value back.
                bool? originalCreateOrReplace = null;
                if (SynchronizationOptions.IsOptionSupported("UseCreateOrReplace"))
                {
                    originalCreateOrReplace = SynchronizationOptions.GetValue<bool>("UseCreateOrReplace");
                    SynchronizationOptions.SetValue("UseCreateOrReplace", Options.UseCreateOrReplace);
                }

                var constraint = dbObject as DbCheckConstraint;
                // Check constraints take the copy-and-diff path through GetCheckContraintText
                // instead of the (object, null) comparison.
                if (constraint != null)
                {
                    return GetCheckContraintText(constraint, GenerateContentType.CreatableObjects, comparisonService);
                }

                try
                {
                    return comparisonService.GetAlterScript(dbObject, null, SynchronizationOptions, true, false, true);
                }
                catch (NotSupportedException)
                { }
                finally
                {
                    // The restore runs both on success and on NotSupportedException, before the
                    // fallback below.
                    if (originalCreateOrReplace != null)
                    {
                        SynchronizationOptions.SetValue("UseCreateOrReplace", originalCreateOrReplace.Value);
                    }
                }
            }

            return dbObject.GetDdlText(Options);
        }

        /// <summary>
        /// Gets a text of deletion a specified db object.
        /// </summary>
        /// <param name="dbObject">Specified db object.</param>
        /// <returns>A text of a deletion script.</returns>
        protected virtual string GetDropText(IDbObject dbObject)
        {
            // The try covers the whole branch, so a NotSupportedException from the index and
            // constraint helpers also falls back to the object's own drop text.
            try
            {
                if (_container.IsRegistered<IComparisonService>())
                {
                    var index = dbObject as DbIndex;
                    if (index != null)
                    {
                        return GetIndexScriptText(index, GenerateContentType.DropObjects, _container.Resolve<IComparisonService>());
                    }

                    var constraint = dbObject as DbCheckConstraint;
                    if (constraint != null)
                    {
                        return GetCheckContraintText(constraint, GenerateContentType.DropObjects, _container.Resolve<IComparisonService>());
                    }

                    // Comparing (null, object) asks the comparison service for a drop script.
                    return _container.Resolve<IComparisonService>().GetAlterScript(null, dbObject,
                                                                               SynchronizationOptions, true, false,
                                                                               true);
                }
            }
            catch (NotSupportedException)
            { }
            return dbObject.GetDropText(Options);
        }

        /// <summary>
        /// Builds index DDL by diffing the owner table against the object returned by
        /// CloneTo(null), with the index removed from that copy. Comparing (owner, copy) yields the
        /// create script, and (copy, owner) yields the drop script.
        /// </summary>
        protected virtual string GetIndexScriptText(DbIndex dbIndex, GenerateContentType generateType, IComparisonService comparisonService)
        {
            var ownerObject = (IDbTable)dbIndex.OwnerObject;
            var newOwnerObject = (IDbTable)ownerObject.CloneTo(null);
            // The index is found by name in the copy's collection. A missing name throws
            // NotExistedException.
            var index = ((DbObjectCollection)newOwnerObject.Indexes).IndexOf(dbIndex.Name);
            if (index == -1)
            {
                throw new NotExistedException(dbIndex.Name);
            }
            newOwnerObject.Indexes.RemoveAt(index);
            var options = SynchronizationOptions;
            switch (generateType)
            {
                case GenerateContentType.CreatableObjects:
                    return comparisonService.GetAlterScript(ownerObject, newOwnerObject, options, true, false, true);
                case GenerateContentType.DropObjects:
                    return comparisonService.GetAlterScript(newOwnerObject, ownerObject, options, true, false, true);
                case GenerateContentType.DropAndCreate:
                    // For DropAndCreate, the drop script comes first, then a blank line, then the
                    // create script.
                    var result = new StringBuilder();
                    result.AppendLine(comparisonService.GetAlterScript(newOwnerObject, ownerObject, options, true, false, true));
                    result.AppendLine();
                    result.AppendLine(comparisonService.GetAlterScript(ownerObject, newOwnerObject, options, true, false, true));
                    return result.ToString();
                default:
                    throw new ArgumentException("generateType " + generateType);                    
            }
        }

        /// <summary>
        /// Delegates to a new CrudDirector each time, passing a single-object array. A default
        /// CancellationToken can never be cancelled, so the build always runs to completion.
        /// </summary>
        protected string GetCrudText(IDbObject dbObject)
        {

            var director = new CrudDirector(Container);
            return director.Build(new[] { dbObject }, new CancellationToken()).ToString();
        }

        /// <summary>
        /// Same copy-and-diff scheme as GetIndexScriptText, applied to the owner table's
        /// Constraints collection.
        /// </summary>
        private string GetCheckContraintText(DbCheckConstraint constraint, GenerateContentType generateType, IComparisonService comparisonService)
        {
            var ownerObject = (IDbTable)constraint.OwnerObject;
            var newOwnerObject = (IDbTable)ownerObject.CloneTo(null);
            var index = ((DbObjectCollection)newOwnerObject.Constraints).IndexOf(constraint.Name);
            if (index == -1)
            {
                throw new NotExistedException(constraint.Name);
            }
            newOwnerObject.Constraints.RemoveAt(index);
            var options = SynchronizationOptions;
            switch (generateType)
            {
                case GenerateContentType.CreatableObjects:
                    return comparisonService.GetAlterScript(ownerObject, newOwnerObject, options, true, false, true);
                case GenerateContentType.DropObjects:
                    return comparisonService.GetAlterScript(newOwnerObject, ownerObject, options, true, false, true);
                case GenerateContentType.DropAndCreate:
                    var result = new StringBuilder();
                    result.AppendLine(comparisonService.GetAlterScript(newOwnerObject, ownerObject, options, true, false, true));
                    result.AppendLine();
                    result.AppendLine(comparisonService.GetAlterScript(ownerObject, newOwnerObject, options, true, false, true));
                    return result.ToString();
                default:
                    throw new ArgumentException("generateType " + generateType);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2250:UseUtcTimeMethodsWhenApplicable", Justification = "Violation")]
        private static string ApplyValues(string str, IDictionary<string, string> values)
        {
            foreach (var name in values.Keys)
            {
                str = str.Replace(name, values[name]);
            }
            return str;
        }

        /// <summary>
        /// A single static buffer shared by all instances. CreateSingleType empties it before each
        /// use.
        /// </summary>
        private readonly static StringBuilder _stringBuilder = new StringBuilder();

        private readonly static string _formatType = "<{0}>";
        [SuppressMessage("Microsoft.Usage", "CA2250:UseUtcTimeMethodsWhenApplicable", Justification = "Violation")]
        private static string CreateSingleType(DbColumnType type, IServerInformation serverInformation)
        {
            _stringBuilder.Remove(0, _stringBuilder.Length);
            _stringBuilder.AppendFormat(_formatType, type.GetTypeString(serverInformation));
            return _stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the object as a table. Otherwise it throws ArgumentException with a message such
        /// as "Select generation not allowed for this object" and the parameter name "dbObject".
        /// </summary>
        private static IDbTable CheckAndCast(IDbObject dbObject, string scriptType)
        {
            var result = dbObject as IDbTable;
            if (result == null)
            {
                throw new ArgumentException(scriptType + " generation not allowed for this object", "dbObject");
            }
            return result;
        }

        #endregion Private helpers

        #endregion
    }
}
