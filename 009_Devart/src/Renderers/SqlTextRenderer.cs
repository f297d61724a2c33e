/*
 * Renders RawSql attributes for StringTemplate, returning their text unchanged, or quoted by the
 * name converter's DoubleStringQuote when the template asks for format "id".
 */
namespace Renderers
{
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using Antlr4.StringTemplate;
    using Devart.SytaTor;
    using ScriptText;

    internal class SqlTextRenderer : IAttributeRenderer
    {
        private ISchemaObjectNameConverter nameConverter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlTextRenderer(ISchemaObjectNameConverter nameConverter)
        {
            this.nameConverter = nameConverter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString(object obj, string formatString, CultureInfo culture)
        {
            // A null object, any non-RawSql object, and a RawSql whose Name is null all render as
            // null.
            if (obj == null)
            {
                return null;
            }

            var raw = obj as RawSql;
            string text = raw != null ? raw.Name : null;

            if (text == null)
            {
                return null;
            }

            if (formatString == null)
            {
                return text;
            }

            // The format name is matched ordinally, so only the exact lowercase "id" quotes; any
            // other format returns the text unchanged.
            if (System.String.Equals(formatString, "id", System.StringComparison.Ordinal))
            {
                return this.nameConverter.DoubleStringQuote(text);
            }

            return text;
        }
    }
}
