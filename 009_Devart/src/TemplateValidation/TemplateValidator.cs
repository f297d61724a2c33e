/*
 * Checks a CRUD template option set in two stages. First it checks that the procedure name and
 * code templates are not blank. Then it checks that they compile, by building the matching insert,
 * select, update or delete template set with the error provider attached. A compile failure
 * arrives as TemplateException, after which engine error names are renamed to the labels used for
 * blank-template errors. Options of any other type get only the blank check.
 */
using Devart.SytaTor.DbObjectModels.Controllers;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor;
using Antlr4.StringTemplate.Compiler;
using Antlr4.StringTemplate;

namespace TemplateValidation
{
    class TemplateValidator : ITemplateValidator
    {

        private ISchemaObjectNameConverter schemaObjectNameConverter;
      
        public TemplateValidator(IIocContainer c)
        {
            schemaObjectNameConverter = c.Resolve<ISchemaObjectNameConverter>();
        }

        public bool Validate(TemplateOptions item, ITemplateErrorProvider errorProvider)
        {
            // Runs first so blank templates are reported even when the compile attempt below also
            // fails.
            var templateError = CheckTemplateError(item, errorProvider);
            InsertOptions templateOptions1 = item as InsertOptions;
            if (templateOptions1 != null)
            {
                try
                {
                    // Only the constructor's side effects matter: the object is discarded, and its
                    // errors reach errorProvider or come out as TemplateException.
                    new InsertTemplates.InsertTemplateSet(templateOptions1, schemaObjectNameConverter, errorProvider);
                    return !templateError;
                }
                catch (TemplateException)
                {
                    UpdateTemplateErrorInfo(errorProvider.Errors);
                    return false;
                }
            }
            SelectOptions templateOptions2 = item as SelectOptions;
            if (templateOptions2 != null)
            {
                try
                {
                    new SelectTemplates.SelectTemplateSet(templateOptions2, schemaObjectNameConverter, errorProvider);
                    return !templateError;
                }
                catch (TemplateException)
                {
                    UpdateTemplateErrorInfo(errorProvider.Errors);
                    return false;
                }
            }
            UpdateOptions templateOptions3 = item as UpdateOptions;
            if (templateOptions3 != null)
            {
                try
                {
                    // UpdateTemplateBuilder throws TemplateException itself when either template
                    // is blank, so a blank update template always ends in the catch and returns
                    // false.
                    new UpdateTemplates.UpdateTemplateBuilder(templateOptions3, schemaObjectNameConverter, errorProvider);
                    return !templateError;
                }
                catch (TemplateException)
                {
                    UpdateTemplateErrorInfo(errorProvider.Errors);
                    return false;
                }
            }
            DeleteOptions templateOptions4 = item as DeleteOptions;
            if (templateOptions4 != null)
            {
                try
                {
                    new DeleteTemplates.DeleteTemplateSet(templateOptions4, schemaObjectNameConverter, errorProvider);
                    return !templateError;
                }
                catch (TemplateException)
                {
                    UpdateTemplateErrorInfo(errorProvider.Errors);
                    return false;
                }
            }

            // Reached for option types other than the four handled above.
            return !templateError;
        }

        /// <summary>
        /// Engine errors carry the internal template names script and procedure. Renaming them to
        /// the labels CheckTemplateError uses makes both kinds of error read the same. Other names
        /// such as parameters or where are left unchanged. Errors are changed in place, so the
        /// renaming shows wherever the provider's collection holds these same objects.
        /// </summary>
        private static void UpdateTemplateErrorInfo(IEnumerable<TemplateErrorInfo> errors)
        {
            foreach (TemplateErrorInfo error in errors)
            {
                if (string.Equals(error.TemplateName, "script", StringComparison.Ordinal))
                    error.TemplateName = "procedure code";
                else if (string.Equals(error.TemplateName, "procedure", StringComparison.Ordinal))
                    error.TemplateName = "procedure name";
            }
        }

        /// <summary>
        /// Reports each blank template separately, so two empty templates give two errors and true;
        /// whitespace-only text counts as blank.
        /// </summary>
        private static bool CheckTemplateError(TemplateOptions item, ITemplateErrorProvider errorProvider)
        {
            bool hasError = false;
            if (string.IsNullOrWhiteSpace(item.ProcedureNameTemplate))
            {
                errorProvider.TemplateError(new TemplateErrorInfo("procedure name", "Template cannot be empty"));
                hasError = true;
            }
            if (string.IsNullOrWhiteSpace(item.ProcedureTemplate))
            {
                errorProvider.TemplateError(new TemplateErrorInfo("procedure code", "Template cannot be empty"));
                hasError = true;
            }
            return hasError;
        }
    }
}
