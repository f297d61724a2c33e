using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    /// <summary>
    /// SQL Server's rules for object names: a name part in brackets or double quotes stands for the text inside them,
    /// parts are joined with dots, and names compare without regard to case (the server's default collation).
    /// </summary>
    internal class SqlSchemaObjectNameConverter : ISchemaObjectNameConverter
    {
        private static readonly Regex RegularIdentifier = new Regex(@"^[\p{L}_#@][\p{L}\p{Nd}_@$#]*$");

        public string NormalizeObjectName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length < 2)
                return name;
            if (name[0] == '[' && name[name.Length - 1] == ']')
                return name.Substring(1, name.Length - 2).Replace("]]", "]");
            if (name[0] == '"' && name[name.Length - 1] == '"')
                return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
            return name;
        }

        public string Validate(string name, ValidateOptions options)
        {
            string plain = (options & (ValidateOptions.RemoveDelimiters | ValidateOptions.CuttQuotes)) != 0 ? NormalizeObjectName(name) : name;
            if ((options & (ValidateOptions.Quote | ValidateOptions.AddBrackets | ValidateOptions.QuoteIdentifier | ValidateOptions.UseAlways)) != 0)
                return Quote(NormalizeObjectName(plain));
            if ((options & (ValidateOptions.AddQuotesIfNeeded | ValidateOptions.EscapeIfInvalid)) != 0 && !RegularIdentifier.IsMatch(plain ?? string.Empty))
                return Quote(NormalizeObjectName(plain));
            return plain;
        }

        /// <summary>
        /// The parts of a qualified name, without their delimiters: dots inside brackets or quotes belong to the part.
        /// </summary>
        public string[] Split(string name)
        {
            return Split(name, true, false);
        }

        public string[] Split(string name, bool unquote, bool removeEmpty)
        {
            var parts = new List<string>();
            var part = new StringBuilder();
            char close = '\0';
            for (int i = 0; i < (name ?? string.Empty).Length; i++)
            {
                char c = name[i];
                if (close != '\0')
                {
                    part.Append(c);
                    if (c == close && (i + 1 == name.Length || name[i + 1] != close))
                        close = '\0';
                    else if (c == close)
                        part.Append(name[++i]);
                }
                else if (c == '.')
                {
                    parts.Add(part.ToString().Trim());
                    part.Clear();
                }
                else
                {
                    if (c == '[')
                        close = ']';
                    else if (c == '"')
                        close = '"';
                    part.Append(c);
                }
            }
            parts.Add(part.ToString().Trim());
            return parts.Where(p => !removeEmpty || p.Length > 0).Select(p => unquote ? NormalizeObjectName(p) : p).ToArray();
        }

        public string Build(params string[] parts)
        {
            return string.Join(".", parts.Where(part => !string.IsNullOrEmpty(part)).Select(part => Quote(NormalizeObjectName(part))));
        }

        public string Build(SchemaObjectNameFormat format, string[] parts)
        {
            return Build(parts);
        }

        public int Compare(string x, string y)
        {
            return string.Compare(NormalizeObjectName(x), NormalizeObjectName(y), StringComparison.OrdinalIgnoreCase);
        }

        public int Compare(string x, string y, ValidateOptions options)
        {
            bool ignoreCase = (options & (ValidateOptions.IgnoreCase | ValidateOptions.IgnoreLetterCase)) != 0;
            return string.Compare(NormalizeObjectName(x), NormalizeObjectName(y), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        public string DoubleStringQuote(string text)
        {
            return text?.Replace("'", "''");
        }

        private static string Quote(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
