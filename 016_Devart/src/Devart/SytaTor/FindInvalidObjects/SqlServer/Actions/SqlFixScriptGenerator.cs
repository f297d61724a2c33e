/*
 * Builds SQL Server fix scripts for invalid objects, either ALTER scripts that replay each
 * object's source or DROP scripts, and puts them in a new SQL document or on the clipboard. Both
 * generators walk the models in the given order and write through a private ScriptBuilder: a USE
 * statement whenever the database changes, a header comment, one comment line per error, then the
 * statement. While appending ALTER source the builder counts the lines written before it and
 * stores shifted error positions on each error, which AlterScriptToNewDocument then reports to the
 * opened document's error list.
 */
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Actions
{
    public class SqlFixScriptGenerator : IFixScriptGenerator
    {
        /// <summary>
        /// Type names, matched against InvalidObjectModel.Type strings, for which an ALTER from
        /// source and a DROP statement can be generated.
        /// </summary>
        private static HashSet<string> ValidTypeForDropAction = new HashSet<string>
        {
            nameof(DbObjectType.Procedure),
            nameof(DbObjectType.ScalarFunction),
            nameof(DbObjectType.TableValuedFunction),
            nameof(DbObjectType.Trigger),
            nameof(DbObjectType.View),
            nameof(DbObjectType.Synonym)
        };
        private readonly ISchemaObjectNameConverter _schemaObjectNameConverter;

        public SqlFixScriptGenerator(IIocContainer container)
        {
            _schemaObjectNameConverter = container.Resolve<ISchemaObjectNameConverter>();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe when the document and its
        /// error markers are ready.
        /// </summary>
        public async void AlterScriptToNewDocument(IDataConnectionSupport connectionSupport, IEnumerable<InvalidObjectModel> invalidObjectModels)
        {
            // The script is generated before the document opens, so ScriptPosition is already set
            // on the errors reported below.
            var document = await ServiceManager.Container[connectionSupport.Provider].Resolve<IOpenDocumentProvider>().OpenSqlDocumentAsync(
               GenerateAlterStatement(invalidObjectModels, connectionSupport.ServerInformation),
               connectionSupport.ConnectionString, connectionSupport.Provider, connectionSupport.Database);

            // Error markers are added only when the opened document also implements
            // IErrorProvider.
            var errorProvider = document as IErrorProvider;
            if (errorProvider != null)
            {
                foreach (var parent in invalidObjectModels)
                {
                    // Matches the check in GenerateAlterStatement: only models whose source was
                    // appended through AppendSql had ScriptPosition set, so the others are
                    // skipped.
                    if (!ValidTypeForDropAction.Contains(parent.Type))
                        continue;

                    foreach (var error in parent.Errors)
                    {
                        errorProvider.AddError(Shell.ErrorCategory.Message, error.ToString(), document.Moniker, error.ScriptPosition);
                    }
                }
            }
        }

        public void DropScriptToNewDocument(IDataConnectionSupport connectionSupport, IEnumerable<InvalidObjectModel> invalidObjectModels)
        {
            // The returned task is not awaited, and drop scripts carry no error markers.
            ServiceManager.Container[connectionSupport.Provider].Resolve<IOpenDocumentProvider>().OpenSqlDocumentAsync(
                GenerateDropStatement(invalidObjectModels, connectionSupport.ServerInformation),
                connectionSupport.ConnectionString, connectionSupport.Provider, connectionSupport.Database);
        }

        public void AlterScriptToClipboard(IDataConnectionSupport connectionSupport, IEnumerable<InvalidObjectModel> invalidObjectModels)
        {
            System.Windows.Forms.Clipboard.SetText(GenerateAlterStatement(invalidObjectModels, connectionSupport.ServerInformation));
        }

        public void DropScriptToClipboard(IDataConnectionSupport connectionSupport, IEnumerable<InvalidObjectModel> invalidObjectModels)
        {
            System.Windows.Forms.Clipboard.SetText(GenerateDropStatement(invalidObjectModels, connectionSupport.ServerInformation));
        }

        /// <summary>
        /// Example: models in databases A, A, B give "USE A", two object blocks, "USE B", a third
        /// block, with blank lines between blocks.
        /// </summary>
        private string GenerateAlterStatement(IEnumerable<InvalidObjectModel> invalidObjectModels, IServerInformation serverInformation)
        {
            var builder = new ScriptBuilder(serverInformation, _schemaObjectNameConverter);
            string currentDatabaseName = null;
            foreach (var model in invalidObjectModels)
            {
                // Blank lines go only between objects, so the script starts with the first USE.
                if (!builder.IsEmpty())
                    builder.UseDoubleLineBreak();

                // A USE is written each time the database part differs from the previous model's,
                // so interleaved databases A, B, A produce three USE statements; since the
                // comparison starts from null, a first model whose database part is null gets
                // none.
                if (!string.Equals(currentDatabaseName, model.FullNameParts["database"]))
                {
                    currentDatabaseName = model.FullNameParts["database"];
                    builder.AppendUseDataBase(currentDatabaseName);
                }

                builder.AppendAlterCommentWith(model);

                foreach (var error in model.Errors)
                    builder.AppendErrorCommentWith(error);

                // Other types get only an ERROR comment, keeping the script free of statements
                // that cannot be built.
                if (ValidTypeForDropAction.Contains(model.Type))
                    builder.AppendSql(model);
                else
                    builder.AppendErrorCommentWith($"ERROR: Can't generate the 'ALTER' statement for the {model.Type} type");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Same layout as GenerateAlterStatement; unsupported types are turned into comments inside
        /// AppendDropSqlWith.
        /// </summary>
        private string GenerateDropStatement(IEnumerable<InvalidObjectModel> invalidObjectModels, IServerInformation serverInformation)
        {
            var builder = new ScriptBuilder(serverInformation, _schemaObjectNameConverter);
            string currentDatabaseName = null;
            foreach (var model in invalidObjectModels)
            {
                if (!builder.IsEmpty())
                    builder.UseDoubleLineBreak();

                if (!string.Equals(currentDatabaseName, model.FullNameParts["database"]))
                {
                    currentDatabaseName = model.FullNameParts["database"];
                    builder.AppendUseDataBase(currentDatabaseName);
                }

                builder.AppendDropCommentWith(model);

                foreach (var error in model.Errors)
                    builder.AppendErrorCommentWith(error);

                builder.AppendDropSqlWith(model);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Accumulates the script in one StringBuilder; _position and _shift carry the line count
        /// between SetPosition calls so each call scans only text appended since the last one.
        /// </summary>
        private class ScriptBuilder
        {
            /// <summary>
            /// Appended after every USE, DROP and ALTER statement; empty when the server
            /// information lacks the "ScriptSeparator" property.
            /// </summary>
            private readonly object _scriptSeparator;
            /// <summary>
            /// Index in _builder up to which line breaks have already been counted.
            /// </summary>
            private int _position;
            /// <summary>
            /// Line breaks counted so far plus one.
            /// </summary>
            private int _shift;
            private StringBuilder _builder = new StringBuilder();
            private ISchemaObjectNameConverter _schemaObjectNameConverter;

            public ScriptBuilder(IServerInformation serverInformation, ISchemaObjectNameConverter schemaObjectNameConverter)
            {
                // The direct cast requires the server information to also implement
                // IPropertyProvider.
                if (((IPropertyProvider)serverInformation).IsPropertySupported("ScriptSeparator"))
                    _scriptSeparator = serverInformation.GetProperty("ScriptSeparator");
                else
                    _scriptSeparator = string.Empty;

                _schemaObjectNameConverter = schemaObjectNameConverter;
            }

            public bool IsEmpty()
            {
                return _builder.Length == 0;
            }

            public void UseDoubleLineBreak()
            {
                _builder.AppendLine().AppendLine();
            }

            public void AppendAlterCommentWith(InvalidObjectModel model)
            {
                // For a View named dbo.v this writes three lines: "--", "-- Alter View: dbo.v",
                // "--".
                _builder.Append('-').Append('-').AppendLine()
                    .Append('-').Append('-')
                    .Append(' ').Append("Alter ").Append(model.Type).Append(':').Append(' ');

                AppendFullNameTo(model, _schemaObjectNameConverter).AppendLine()
                    .Append('-').Append('-').AppendLine();
            }

            public void AppendUseDataBase(string databaseName)
            {
                // With the double break from UseDoubleLineBreak, a later USE is preceded by two
                // blank lines.
                if (!IsEmpty())
                    _builder.AppendLine();

                // The database name goes through the converter with the same options used for
                // schema and object names.
                _builder.Append("USE ").Append(
                    _schemaObjectNameConverter.Validate(databaseName, ValidateOptions.AllowCommonWords |
                        ValidateOptions.AllowEmpty | ValidateOptions.AllowKeywords))
                    .Append(';').Append(_scriptSeparator).AppendLine().AppendLine();
            }

            public void AppendErrorCommentWith(InvalidObjectError error)
            {
                AppendErrorCommentWith(error.ToString());
            }

            public void AppendErrorCommentWith(string message)
            {
                _builder.Append('-').Append('-').Append(' ').AppendLine(message);
            }

            public void AppendDropCommentWith(InvalidObjectModel model)
            {
                _builder.Append('-').Append('-').AppendLine()
                    .Append('-').Append('-')
                    .Append(" Drop ").Append(model.Type).Append(':').Append(' ');

                AppendFullNameTo(model, _schemaObjectNameConverter).AppendLine()
                    .Append('-').Append('-').AppendLine();
            }

            public void AppendDropSqlWith(InvalidObjectModel model)
            {
                _builder.AppendLine();
                // Both function types map to DROP FUNCTION.
                switch (model.Type)
                {
                    case nameof(DbObjectType.Procedure):
                        _builder.Append("DROP PROCEDURE ");
                        break;
                    case nameof(DbObjectType.ScalarFunction):
                    case nameof(DbObjectType.TableValuedFunction):
                        _builder.Append("DROP FUNCTION ");
                        break;
                    case nameof(DbObjectType.Trigger):
                        _builder.Append("DROP TRIGGER ");
                        break;
                    case nameof(DbObjectType.View):
                        _builder.Append("DROP VIEW ");
                        break;
                    case nameof(DbObjectType.Synonym):
                        _builder.Append("DROP SYNONYM ");
                        break;
                    // The error comment replaces the statement, and no separator is written for
                    // this model.
                    default:
                        AppendErrorCommentWith($"ERROR: Can't generate the 'DROP' statement for the {model.Type} type");
                        return;
                }

                // For a view dbo.v this yields "DROP VIEW dbo.v;" followed by the separator.
                AppendFullNameTo(model, _schemaObjectNameConverter).Append(";").Append(_scriptSeparator);
            }

            public void AppendSql(InvalidObjectModel model)
            {
                // Only leading and trailing CR and LF characters are removed, so indentation and
                // other white space are kept.
                var sql = model.SourceText.Trim(new[] { '\r', '\n' });
                // A synonym gets a DROP statement first, and its source is then appended
                // unchanged.
                if (!string.Equals(model.Type, nameof(DbObjectType.Synonym), System.StringComparison.Ordinal))
                {
                    // Only the statement's CREATE (or CREATE OR ALTER), in any case, becomes ALTER: the word after the
                    // leading white space and comments, so a CREATE inside a header comment is
                    // left as it is.
                    Regex regex = new Regex(@"^((?>\s|--[^\r\n]*|/\*[\s\S]*?\*/)*)CREATE(?:\s+OR\s+ALTER)?\b", RegexOptions.IgnoreCase);
                    // ${1} writes the captured leading white space and comments back before ALTER;
                    // source not starting with CREATE passes through unchanged.
                    sql = regex.Replace(sql, "${1}ALTER", 1);
                }
                else
                    AppendDropSqlWith(model);

                // Must run after the header, error comments and any synonym DROP are written, and
                // before the source's own leading line break, so the count covers every line that
                // precedes the source.
                SetPosition(model.Errors);

                _builder.AppendLine().Append(sql).Append(_scriptSeparator);
            }

            public override string ToString()
            {
                return _builder.ToString();
            }

            private void SetPosition(IEnumerable<InvalidObjectError> errors)
            {
                // The builder is never empty here when called from AppendSql, because the header
                // comment is always written first.
                if (IsEmpty())
                {
                    _shift = _position = 0;
                    return;
                }
                else if (_shift == 0)
                    _shift = 1;

                while (_position < _builder.Length)
                {
                    if (_builder[_position] == '\r' || _builder[_position] == '\n')
                    {
                        if (_builder[_position] == '\r' && _position + 1 < _builder.Length && _builder[_position + 1] == '\n')
                            _position++;
                        _shift++;
                    }
                    _position++;
                }

                foreach (var error in errors)
                    error.ScriptPosition = error.Position.Shift(1, _shift);
            }

            /// <summary>
            /// Writes schema.object, each part run through the converter; returns _builder so
            /// callers can keep chaining appends.
            /// </summary>
            private StringBuilder AppendFullNameTo(InvalidObjectModel model, ISchemaObjectNameConverter schemaObjectNameConverter)
            {
                return _builder
                    .Append(schemaObjectNameConverter.Validate(model.FullNameParts["schema"], ValidateOptions.AllowCommonWords | ValidateOptions.AllowEmpty | ValidateOptions.AllowKeywords)).Append('.')
                    .Append(schemaObjectNameConverter.Validate(model.FullNameParts["object"], ValidateOptions.AllowCommonWords | ValidateOptions.AllowEmpty | ValidateOptions.AllowKeywords));
            }
        }
    }
}
