/*
 * Produces SQL Server scripts on top of the shared SqlScriptGenerator. It fixes the
 * synchronization options and puts USE and GO batches around statements. It builds preview SELECT
 * and EXECUTE scripts whose parameter placeholders carry date-format hints, refreshes views for
 * the Drop content type, and strips logins of their SID and password. Generate, GetDropText,
 * GetDropAndCreateText and GetIndexScriptText all change the shared SynchronizationOptions, so
 * later calls see those changes. Two static tables map each of six date/time type names to a
 * display hint and to a .NET format string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Compare;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.DbObjectControllers.SqlServer
{
    internal class SqlServerScriptGenerator : SqlScriptGenerator
    {
        #region private fields

        /// <summary>
        /// Holds a newline followed by GO, with no newline after it; InterstatementSeparator adds
        /// one, while Generate and PreGenerate append it bare.
        /// </summary>
        private readonly string goSeparator = Environment.NewLine + "GO";

        /// <summary>
        /// Keys are lowercase type names; GetDateTimeFormatHint lowercases its input before the
        /// lookup, so the case of the caller's name does not matter.
        /// </summary>
        private static Dictionary<string, string> dateTimeFormatHints;

        /// <summary>
        /// GetCurrentDateTime looks these keys up with the type name exactly as given, without
        /// lowercasing, so a name outside the six keys throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, string> dateTimeFormats;

        /// <summary>
        /// Runs once before the class is first used, so both tables are filled before any instance
        /// reads them.
        /// </summary>
        static SqlServerScriptGenerator()
        {
            #region dateTimeFormatHints
            dateTimeFormatHints = new Dictionary<string, string>(6);

            dateTimeFormatHints["time"] = "'hh:mm:ss[.nnnnnnn]'";
            dateTimeFormatHints["date"] = "'YYYY-MM-DD'";
            dateTimeFormatHints["datetime"] = "'YYYY-MM-DD hh:mm:ss[.nnn]'";
            dateTimeFormatHints["datetime2"] = "'YYYY-MM-DD hh:mm:ss[.nnnnnnn]'";
            dateTimeFormatHints["smalldatetime"] = "'YYYY-MM-DD hh:mm:ss'";
            dateTimeFormatHints["datetimeoffset"] = "'YYYY-MM-DD hh:mm:ss[.nnnnnnn] [+|-]hh:mm'";
            #endregion

            #region dateTimeFormats
            dateTimeFormats = new Dictionary<string, string>(6);

            dateTimeFormats["time"] = "HH:mm:ss.fffffff";
            dateTimeFormats["date"] = "yyyy-MM-dd";
            // The quoted space is a literal separator, and "fff" gives three fractional digits,
            // which matches the [.nnn] in the datetime hint.
            dateTimeFormats["datetime"] = "yyyy-MM-dd' 'HH:mm:ss.fff";
            dateTimeFormats["datetime2"] = "yyyy-MM-dd' 'HH:mm:ss.fffffff";
            dateTimeFormats["smalldatetime"] = "yyyy-MM-dd' 'HH:mm:ss";
            // "zzz" writes the local UTC offset as +hh:mm or -hh:mm, which matches the
            // datetimeoffset hint.
            dateTimeFormats["datetimeoffset"] = "yyyy-MM-dd' 'HH:mm:ss.fffffff zzz";
            #endregion
        }


        #endregion

        #region .ctor

        public SqlServerScriptGenerator(IIocContainer container)
            : base(container)
        {
        }

        #endregion

        #region protected methods

        /// <summary>
        /// The base defaults are applied first, so each value set here overrides the value chosen
        /// by the base class.
        /// </summary>
        protected override void TuneSynchronizationOptions(IOptionGroup options)
        {
            base.TuneSynchronizationOptions(options);

            options.SetValue("IgnoreIndexes", true);
            options.SetValue("IgnoreStatistics", true);
            options.SetValue("CompareServerObjects", true);
            options.SetValue("IgnoreQuotedIdentifierAndANSINulls", false);
            options.SetValue("IgnoreEncryptionProperty", true);
            options.SetValue("IncludeFilesAndFilegroups", true);
            options.SetValue("IncludeDatabaseNameInScript", true);
            options.SetValue("IgnoreDefaultCollations", true);
        }

        #region overrides GenerateScript methods

        protected override string InterstatementSeparator
        {
            // A statement followed by this reads "...statement", newline, "GO", newline, which
            // gives each statement its own batch.
            get { return goSeparator + Environment.NewLine; }
        }

        protected override void PreGenerate(ICollection<IDbObject> dbObjects, GenerateContentType contentType, StringBuilder script)
        {
            base.PreGenerate(dbObjects, contentType, script);

            // Each branch inside the loop breaks, so only the first object decides what is
            // prepended.
            if (ServiceManager.Options.GetOptionGroup("SqlServerGenerateScriptAs").GetValue<bool>("ScriptUseDatabase"))
            {
                foreach (IDbObject dbObject in dbObjects)
                {
                    // The property value is unboxed to bool. On Azure nothing is prepended at all.
                    if ((bool)dbObject.ServerInformation.GetProperty("IsSqlAzure"))
                        break;

                    if (dbObject.ObjectType != "Database")
                    {
                        // GetUseDatabaseText returns empty when no database name can be found, and
                        // then only the GO separator is added.
                        script.Append(CodeFormatter.FormatText(GetUseDatabaseText(dbObject)));
                        script.Append(goSeparator);

                        break;
                    }
                    else
                    {
                        // A Database object gets its script run in the context of master rather
                        // than in the database itself.
                        script.Append(CodeFormatter.FormatText(string.Format("USE {0}\r\nGO\r\n", NameConverter.Validate("master", ValidateOptions.RemoveDelimiters | ValidateOptions.CorrectReservedWord))));

                        break;
                    }
                }
            }
        }

        protected override string Generate(IDbObject dbObject, GenerateContentType contentType)
        {
            StringBuilder script = new StringBuilder();

            // These settings are changed on every call and are not restored, so they remain in
            // effect after Generate returns.
            Options.UseSchemaNamePrefix = false;

            if (Container.IsRegistered<IComparisonService>())
            {
                SynchronizationOptions.SetValue("UseSchemaNamePrefix", false);

                // Only tables turn on IgnoreTableDMLTriggers, and only when a comparison service
                // is registered.
                if (dbObject.ObjectType == "Table")
                    SynchronizationOptions.SetValue("IgnoreTableDMLTriggers", true);
            }

            if (contentType == GenerateContentType.ForModification)
                SynchronizationOptions.SetValue("UseCreateOrAlter", false);

            #region generate script for different content

            // The Drop content type produces an sp_refreshview call. GenerateRefreshView throws
            // NotSupportedException for anything that is not a view.
            if (contentType == GenerateContentType.Drop)
                script.Append(GenerateRefreshView(dbObject));

            else if (contentType == GenerateContentType.GeneratePreviewScript && dbObject is IDbProcedure)
            {
                // The object must be a SqlFunction at run time, because GenerateSelectFromFunction
                // casts it to one.
                DescribeDbObject(dbObject, contentType);
                script.AppendLine();
                script.Append(GenerateSelectFromFunction(dbObject));
            }
            else if (contentType == GenerateContentType.GenerateExecute)
            {
                DescribeDbObject(dbObject, contentType);
                script.AppendLine();
                script.Append(GenerateExecute(dbObject));
            }
            else
            {
                if (script.Length > 0)
                    script.AppendLine();

                script.Append(base.Generate(dbObject, contentType));
            }

            #endregion

            // These four content types end without a GO; every other type gets the bare separator
            // appended.
            switch (contentType)
            {
                case GenerateContentType.Alter:
                case GenerateContentType.Create:

                case GenerateContentType.DropAndCreate:
                case GenerateContentType.ForModification:
                    break;

                default: script.Append(goSeparator);
                    break;
            }

            return script.ToString();
        }
        #endregion

        private string GenerateSelectFromFunction(IDbObject dbObject)
        {
            SqlFunction function = (SqlFunction)dbObject;

            // A table-valued function is selected FROM, and a scalar function is selected as an
            // expression.
            StringBuilder select = new StringBuilder(function.IsTableType ? "SELECT * FROM " : "SELECT ");

            select.Append(function.GetNameWithSchema(null));

            select.Append(" ");

            int parameterCount = 0;

            select.Append('(');

            // The indent has the width of the text written so far, including "(". For "SELECT
            // dbo.f (" that is 14 spaces, so the "," of each later argument falls in the same
            // column as the space before the first argument.
            string indent = new string(' ', select.Length);

            foreach (DbParameter parameter in function.Parameters)
            {
                // Only input parameters become arguments; parameters with any other direction are
                // skipped.
                if (parameter.Direction == ParameterDirection.Input)
                {
                    if (parameterCount > 0)
                        select.AppendLine();

                    select.Append(parameterCount == 0 ? " " : indent + ",");
                    select.AppendFormat("{0}{1}", GetParamDefaultValue(parameter), GetParameterComment(parameter, true, true));

                    parameterCount++;
                }
            }

            // With no inputs the text ends as "SELECT dbo.f ()". Otherwise the closing parenthesis
            // goes on its own line at the argument indent.
            if (parameterCount > 0)
            {
                select.AppendLine();

                select.Append(indent);
            }

            select.Append(")");

            return select.ToString();
        }

        protected override string GetCreateText(IDbObject dbObject)
        {
            // Logins go through GenerateLoginText so that their credentials are blanked; every
            // other object uses the base create text.
            SqlLogin login = dbObject as SqlLogin;

            if (login != null)
                return GenerateLoginText(login, true);

            return base.GetCreateText(dbObject);
        }

        protected override string GetDropAndCreateText(IDbObject dbObject)
        {
            SqlLogin login = dbObject as SqlLogin;

            // The existence check and the new option group are added to SynchronizationOptions on
            // each call and are not removed afterwards.
            SynchronizationOptions.SetValue("CheckObjectExistence", true);

            SimpleOptionGroup dropOptions = new SimpleOptionGroup();

            // The option is declared with false as its default and then set to true, which
            // suppresses USE in the drop part of the script.
            dropOptions.AddOption("SuppressUseDatabaseInDrop", false);

            dropOptions.SetValue("SuppressUseDatabaseInDrop", true);

            SynchronizationOptions.RegisterOptionGroup(dropOptions);

            if (login != null)
                return GenerateLoginText(login, false);

            return base.GetDropAndCreateText(dbObject);
        }

        protected override string GetDropText(IDbObject dbObject)
        {
            SynchronizationOptions.SetValue("CheckObjectExistence", true);

            SimpleOptionGroup dropOptions = new SimpleOptionGroup();

            dropOptions.AddOption("SuppressUseDatabaseInDrop", false);

            dropOptions.SetValue("SuppressUseDatabaseInDrop", true);

            SynchronizationOptions.RegisterOptionGroup(dropOptions);

            return base.GetDropText(dbObject);
        }

        protected override string GenerateExecute(IDbObject dbObject)
        {
            DbStoredProcedure proc = (DbStoredProcedure)dbObject;

            string declareFormat = "DECLARE {0} {1}";

            string setFormat = "SET {0} = {1} {2}";

            StringBuilder declarations = new StringBuilder();

            StringBuilder assignments = new StringBuilder();

            StringBuilder arguments = new StringBuilder();

            StringBuilder result = new StringBuilder();

            string procName = proc.GetNameWithSchema(null);

            // "EXECUTE @RC = " is 14 characters long. With procName "dbo.p", each continuation
            // line starts with 19 spaces and a comma, so the commas line up under the space before
            // the first argument.
            string indent = new string(' ', 14 + procName.Length) + ",";

            bool isProcedure = dbObject.ObjectType == "Procedure";

            // A procedure's return code is always an int. For other objects, @RC is declared from
            // the output parameter instead.
            if (isProcedure)
                declarations.AppendFormat(declareFormat, "@RC", "int").AppendLine();

            foreach (SqlParameter parameter in proc.Parameters)
            {
                string variableName = CodeFormatter.FormatWord(parameter.Name, "TextCase_Variable");

                // For a non-procedure, the output parameter is the return value. It is declared as
                // @RC and is not passed as an argument.
                if (parameter.Direction == ParameterDirection.Output && !isProcedure)
                    declarations.AppendFormat(declareFormat, "@RC", parameter.ParameterType.GetTypeString()).AppendLine();
                else
                {
                    declarations.AppendFormat(declareFormat, variableName, parameter.ParameterType.GetTypeString()).AppendLine();

                    // InputOutput parameters get a SET and are also passed with OUTPUT; pure
                    // Output parameters are only declared.
                    if (parameter.Direction != ParameterDirection.Output)
                        assignments.AppendLine(string.Format(setFormat, variableName, GetParamDefaultValue(parameter), GetParameterComment(parameter, false, false)));

                    if (arguments.Length > 0)
                        arguments.AppendLine();

                    arguments.Append(arguments.Length == 0 ? " " : indent);
                    // Only Direction == Input is passed plain; every other direction is marked
                    // OUTPUT.
                    arguments.Append(parameter.Direction == ParameterDirection.Input ? variableName : variableName + " OUTPUT");
                }
            }

            // Each declaration already ends with a newline, so AppendLine leaves a blank line
            // between the blocks.
            result.AppendLine(declarations.ToString());

            if (assignments.Length > 0)
                result.AppendLine(assignments.ToString());

            result.Append("EXECUTE @RC = ").Append(procName).Append(arguments);

            return result.ToString();
        }

        private string GenerateRefreshView(IDbObject dbObject)
        {
            if (dbObject is IDbView)
                return String.Format("EXEC sp_refreshview '{0}';", dbObject.FullName);
            else
                throw new NotSupportedException();
        }

        protected override bool IsColumnAllowed(IDbColumn column)
        {
            SqlColumn sqlColumn = (SqlColumn)column;

            // A column qualifies only if it is not identity, not computed, not of type timestamp
            // and not hidden.
            return !sqlColumn.IsIdentity && !sqlColumn.IsComputed && column.DataType.Name != "timestamp" && !sqlColumn.IsHidden;
        }

        protected override string GetColumnDefaultValue(IDbColumn column)
        {
            // Any non-empty column default is scripted as the DEFAULT keyword rather than as its
            // expression.
            if (!String.IsNullOrEmpty(((SqlColumn)column).DefaultValue))
                return "DEFAULT";

            return base.GetColumnDefaultValue(column);
        }

        protected override string GetIndexScriptText(DbIndex index, GenerateContentType contentType, IComparisonService comparisonService)
        {
            ISchemaComparisonOptions options = SynchronizationOptions;

            // TuneSynchronizationOptions sets IgnoreIndexes to true. It is cleared here so the
            // base generator scripts the index, and the finally block restores the old value even
            // when the base call throws.
            bool ignoreIndexes = (bool)options.GetValue("IgnoreIndexes");

            options.SetValue("IgnoreIndexes", false);

            try
            {
                return base.GetIndexScriptText(index, contentType, comparisonService);
            }
            finally
            {
                options.SetValue("IgnoreIndexes", ignoreIndexes);
            }
        }

        private static bool IsSourceObject(IDbObject dbObject)
        {
            return dbObject is DbSourceObject || dbObject is IDbView || dbObject is DbTrigger || dbObject is SqlRule || dbObject is SqlDefault;
        }

        private string GenerateLoginText(SqlLogin login, bool createOnly)
        {
            // The login is cloned so the caller's object is not changed. The clone has no SID or
            // password, and it requires a password change and expiration checks.
            SqlLogin clone = (SqlLogin)login.CloneTo(null);

            clone.SID = string.Empty;
            clone.Password = string.Empty;
            clone.IsPasswordHashed = false;
            clone.PasswordMustBeChanged = true;
            clone.NeedCheckExpiration = true;

            if (createOnly)
                return base.GetCreateText(clone);

            return base.GetDropAndCreateText(clone);
        }

        private string GetParameterComment(DbParameter parameter, bool includeName, bool includeType)
        {
            // The comment starts with a space and "--" so that it can follow a value on the same
            // line.
            StringBuilder comment = new StringBuilder(" --");

            SqlColumnType columnType = SqlColumnType.ToSqlColumnType(parameter.DataType);

            // With neither a name nor a type requested, only date/time parameters get a comment.
            // An int parameter in GenerateExecute gets none, while a date parameter gets "
            // --'YYYY-MM-DD' ".
            if (!includeName && !includeType && !columnType.IsDateTime)
                return string.Empty;

            if (includeName)
            {
                comment.Append(CodeFormatter.FormatWord(parameter.Name, "TextCase_Variable"));

                comment.Append(" ");
            }

            // GetDateTimeFormatHint throws ArgumentException for any date/time type name outside
            // its six keys.
            if (columnType.IsDateTime)
                comment.Append(GetDateTimeFormatHint(columnType.Name) + " ");

            if (includeType)
                comment.Append(GetColumnType(parameter.DataType).GetTypeString());

            return comment.ToString();
        }

        protected override string GenerateColumnComment(IDbColumn column)
        {
            StringBuilder comment = new StringBuilder();

            // The order is the date-format hint, then the base comment, then ROWGUIDCOL for
            // row-GUID columns.
            if (column.DataType.IsDateTime)
                comment.AppendFormat("-- {0}", GetDateTimeFormatHint(column.DataType.Name));

            comment.Append(base.GenerateColumnComment(column));

            if (((SqlColumn)column).IsRowGuid)
                comment.AppendFormat(" {0}", "ROWGUIDCOL");

            return comment.ToString();
        }

        protected override DbColumnType GetColumnType(string typeName)
        {
            // Relies on SqlColumnType's explicit conversion from a type name.
            return (SqlColumnType)typeName;
        }

        protected override string GetCurrentDateTime(string typeName)
        {
            // Uses local time and invariant-culture separators, so the output does not depend on
            // the machine's regional settings.
            return DateTime.Now.ToString(dateTimeFormats[typeName], CultureInfo.InvariantCulture.DateTimeFormat);
        }

        private string GetDateTimeFormatHint(string typeName)
        {
            string formatHint = null;

            // Lowercasing lets names such as "DateTime2" match the lowercase keys.
            if (dateTimeFormatHints.TryGetValue(typeName.ToLowerInvariant(), out formatHint))
                return formatHint;

            throw new ArgumentException(string.Format("Wrong data type name {0}", typeName));
        }

        private string GetUseDatabaseText(IDbObject dbObject)
        {
            if (dbObject == null)
                throw new ArgumentNullException("dbObject");

            // An object that has an owner object, such as a column of a table, takes the database
            // name from that owner object's Owner. Delimiters are removed, and reserved words are
            // corrected, before the name is used.
            string databaseName = NameConverter.Validate((dbObject.OwnerObject == null) ? dbObject.Owner : dbObject.OwnerObject.Owner, ValidateOptions.RemoveDelimiters | ValidateOptions.CorrectReservedWord);

            if (string.IsNullOrEmpty(databaseName))
                return string.Empty;

            StringBuilder useText = new StringBuilder();

            useText.AppendFormat("USE {0}", databaseName);

            return useText.ToString();
        }

        #endregion
    }
}
