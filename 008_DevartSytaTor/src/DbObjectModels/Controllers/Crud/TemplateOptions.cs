/*
 * Base for the four statement option sets: two persisted templates that default to null and whose
 * defaults can be replaced at run time, plus a column order. The column order is not marked
 * persistent and can only be set from within the assembly.
 */
using System.ComponentModel;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class TemplateOptions : OptionGroup
    {
        [Persistent]
        [DefaultValue(null)]
        public string ProcedureTemplate { get; set; }

        [Persistent]
        [DefaultValue(null)]
        public string ProcedureNameTemplate { get; set; }

        public ColumnsOrder ColumnsOrder { get; internal set; }

        public void SetDefaultProcedureTemplate(string template)
        {
            ChangeDefaultValue("ProcedureTemplate", template);
        }

        public void SetDefaultProcedureNameTemplate(string template)
        {
            ChangeDefaultValue("ProcedureNameTemplate", template);
        }
    }
}
