/*
 * Exposes column models to StringTemplate templates by answering three property names from an
 * IColumnModel and rejecting any other with TemplateNoSuchPropertyException.
 */
using System;
using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Misc;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class ColumnModelAdaptor : IModelAdaptor
    {
        private ISchemaObjectNameConverter nameConverter;
        private string parameterPrefix;
        public ColumnModelAdaptor(ISchemaObjectNameConverter nameConverter, string parameterPrefix)
        {
            this.nameConverter = nameConverter;
            this.parameterPrefix = parameterPrefix;
        }
        /// <summary>
        /// Names are matched with ordinal, case-sensitive comparison, so a template asking for
        /// "name" instead of "Name" gets the exception.
        /// </summary>
        public object GetProperty(Interpreter interpreter, TemplateFrame frame, object obj, object property, string propertyName)
        {
            if (string.Equals(propertyName, "Type", StringComparison.Ordinal))
                return ((IColumnModel)obj).DataType;
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
                return ((IColumnModel)obj).ModelName.ValidName;
            // Joins the prefix with the raw Name, not ModelName, and lets the converter validate
            // the result; prefix "p_" with column "Id" gives Validate("p_Id").
            if (string.Equals(propertyName, "AsParameter", StringComparison.Ordinal))
                return nameConverter.Validate(parameterPrefix + ((IColumnModel)obj).Name);
            throw new TemplateNoSuchPropertyException();
        }
    }
}
