/*
 * Supplies StringTemplate with computed properties of column models: Type, Name, AsParameter,
 * WhereName and WhereAsParameter. GetProperty matches the requested property name ordinally and
 * casts the model to IColumnModel. Names are validated by the shared name converter, and parameter
 * names come from AsParameter. Spatial columns switch the equality test to an STEquals call. Any
 * other property name throws TemplateNoSuchPropertyException, so a misspelled property in a
 * template fails at render time.
 */
namespace ColumnModelAdapters
{
    using System.Runtime.CompilerServices;

    using Antlr4.StringTemplate;

    using Devart.SytaTor;

    internal class ColumnModelAdapter : IModelAdaptor
    {
        /// <summary>
        /// Name converter shared with the owning template set; it builds qualified type names and
        /// validates column names.
        /// </summary>
        private ISchemaObjectNameConverter converter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnModelAdapter(ISchemaObjectNameConverter nameConverter)
        {
            converter = nameConverter;
        }

        /// <summary>
        /// StringTemplate calls this for each $col.X$ reference, and matching is case-sensitive, so
        /// $col.name$ does not resolve to the Name branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetProperty(Interpreter interpreter, TemplateFrame frame, object model, object property, string propertyName)
        {
            if (System.String.Equals(propertyName, "Type", System.StringComparison.Ordinal))
            {
                var type = ((IColumnModel)model).DataType;
                // A data type reference without a resolved Object is rebuilt from its chain of
                // parent references as a database-qualified type name; otherwise the type's own
                // ToString text is used unchanged.
                if (type.Object == null)
                {
                    return this.converter.Build(SchemaObjectNameFormat.TypeNameDatabaseQualified, System.Linq.Enumerable.ToArray(GetTypeNameParts(type)));
                }
                else
                {
                    return type.ToString();
                }
            }

            if (System.String.Equals(propertyName, "Name", System.StringComparison.Ordinal))
            {
                return this.converter.Validate(((IColumnModel)model).Name, ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo | ValidateOptions.SchemaQualified);
            }

            if (System.String.Equals(propertyName, "AsParameter", System.StringComparison.Ordinal))
            {
                return this.AsParameter(((IColumnModel)model).Name);
            }

            if (System.String.Equals(propertyName, "WhereName", System.StringComparison.Ordinal))
            {
                IColumnModel column = (IColumnModel)model;
                // WhereName on a spatial column becomes the validated name followed by
                // ".STEquals(@Shape)" for a column Shape, and WhereAsParameter returns "1", so the
                // template's "name = param" renders as "….STEquals(@Shape) = 1" instead of a plain
                // equality.
                if (IsSpatial(column))
                {
                    return this.converter.Validate(
                        column.Name,
                        ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo
                            | ValidateOptions.SchemaQualified) + ".STEquals(" + this.AsParameter(
                            column.Name) + ")";
                }
                
                return this.converter.Validate(column.Name, ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo | ValidateOptions.SchemaQualified);
            }

            if (System.String.Equals(propertyName, "WhereAsParameter", System.StringComparison.Ordinal))
            {
                IColumnModel column = (IColumnModel)model;
                if (IsSpatial(column))
                {
                    return "1";
                }

                return this.AsParameter(column.Name) ?? "";
            }

            throw new Antlr4.StringTemplate.Misc.TemplateNoSuchPropertyException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsSpatial(IColumnModel column)
        {
            // Only the type names geography and geometry count as spatial, compared
            // case-insensitively.
            return System.String.Equals(column.DataType.Name, "geography", System.StringComparison.OrdinalIgnoreCase) || System.String.Equals(column.DataType.Name, "geometry", System.StringComparison.OrdinalIgnoreCase);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.Collections.Generic.IEnumerable<string> GetTypeNameParts(IDbObjectReference type)
        {
            var db = new System.Collections.Generic.List<string>(3);

            // Walks up through Parent and inserts each name at the front, stopping at null or at a
            // reference whose Type includes Database, so the database name itself is never among
            // the parts; a type under schema dbo gives ["dbo", "TypeName"].
            for (var reference = type; reference != null && !reference.Type.Contains(DbObjectType.Database); reference = reference.Parent)
            {
                db.Insert(0, reference.Name);
            }

            return db;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string AsParameter(string name)
        {
            // A null or empty column name cannot become a parameter, so it throws
            // InvalidOperationException.
            if (System.String.IsNullOrEmpty(name))
            {
                throw new System.InvalidOperationException("The name of column table can't be null or empty");
            }

            System.Text.StringBuilder mod = null;

            // An invalid first character is replaced, not kept: the builder starts with "_"
            // standing for name[0], so "1st" ends as "@_st".
            if (!this.IsValidFirstChar(name[0]))
            {
                mod = new System.Text.StringBuilder(name.Length);
                mod.Append('_');
            }

            // The builder is created lazily, and mod.Length always equals how many characters of
            // name it already covers, because each replacement is one character; this lets the
            // inner loop copy just the skipped valid run. Example: "Order Date" copies "Order",
            // appends "_" for the space, and the tail loop adds "Date", giving "@Order_Date".
            for (int i = 1; i < name.Length; i++)
            {
                if (!this.IsValidChar(name[i]))
                {
                    if (mod == null)
                    {
                        mod = new System.Text.StringBuilder(name.Length);
                    }

                    for (int j = mod.Length; j < i; j++)
                    {
                        mod.Append(name[j]);
                    }

                    mod.Append('_');
                }
            }

            // When every character is valid, no builder is allocated and the name is returned with
            // just the "@" prefix.
            if (mod == null)
            {
                return "@" + name;
            }

            for (int j = mod.Length; j < name.Length; j++)
            {
                mod.Append(name[j]);
            }

            return mod.Insert(0, '@').ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidFirstChar(char c)
        {
            // Digits and '$' are accepted only after the first character, which must be a letter,
            // '_', '@' or '#'.
            return System.Char.IsLetter(c) || c == '_' || c == '@' || c == '#';
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsValidChar(char c)
        {
            return System.Char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }
    }
}
