/*
 * Lets StringTemplate read only the Name property of a TableModel; any other property, including a
 * differently cased "name", throws TemplateNoSuchPropertyException.
 */
using System;
using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Misc;
using Devart.SytaTor.DbObjectModels;

namespace TableModelAdapters
{
    class TableModelAdapter : IModelAdaptor
    {
        public object GetProperty(Interpreter interpreter, TemplateFrame frame, object o, object property, string propertyName)
        {
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
                return ((TableModel)o).Name;
            throw new TemplateNoSuchPropertyException();
        }
    }
}
