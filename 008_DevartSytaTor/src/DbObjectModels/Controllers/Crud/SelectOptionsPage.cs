/*
 * Options page for the select-procedure part of the CRUD group. LoadToControls opens an edit copy
 * of the "CRUD" group and fills the name box, the code editor and the checkbox from its select
 * options. ApplyChanges writes the controls back into that same copy and finishes the edit with
 * true; DiscardChanges finishes it with false. The code editor and the template validator are
 * created on first use. Validation checks the two templates on a throwaway SelectOptions, so a
 * failed check leaves the edit copy as it was.
 */
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    [OptionPage(Id = "CRUD.SelectOptions", Category = "CRUD", Name = "CrudSelectOptionsPage", Resource = typeof (SqlCompleteSR), Order = 10, Feature = "CRUDOptionsPage")]
    public partial class SelectOptionsPage : BaseOptionsControl
    {
        /// <summary>
        /// Holds the edit copy returned by StartEditGroup. It is null until LoadToControls runs, so
        /// ApplyChanges and ResetPageToDefault depend on that call coming first.
        /// </summary>
        private CrudOptions options;
        private readonly IIocContainer iocContainer;

        public SelectOptionsPage(IIocContainer container)
        {
            InitializeComponent();
            InitializeLabelsInLanguage();
            iocContainer = container;
        }

        public override bool CanResetPageDefaults
        {
            get { return true; }
        }

        public override bool CustomResetPageDefault
        {
            get { return true; }
        }

        public override bool IsPageAvailable
        {
            get
            {
                // In the standalone IDE the page is always offered; elsewhere it depends on the
                // CRUD feature being available.
                var isSqlValueCompleteAvailable = (ServiceManager.Shell.IdeType == IdeType.Standalone)
                                                      ? true
                                                      : ServiceManager.Features.IsAvailable("CRUD");

                return isSqlValueCompleteAvailable;
            }
        }

        public override string NotificationText
        {
            get { return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.UpgradeText); }
        }

        private ICodeEditor procedureTemplateEditor;

        /// <summary>
        /// The first access builds the editor and docks it into the panel, so each page gets at
        /// most one editor.
        /// </summary>
        private ICodeEditor ProcedureTemplateEditor
        {
            get
            {
                if (procedureTemplateEditor == null)
                {
                    procedureTemplateEditor = TemplateEditorHelper.CreateEditor(iocContainer);
                    TemplateEditorHelper.ConfigureEditor(procedureTemplateEditor, panel);
                }
                return procedureTemplateEditor;
            }
        }

        private ITemplateValidator validator;

        private ITemplateValidator Validator
        {
            get
            {
                return validator
                       ?? (validator = iocContainer.Resolve<ITemplateValidator>());
            }
        }

        public override void LoadToControls()
        {
            // Starting the edit here pairs with the FinishEditGroup call in ApplyChanges or
            // DiscardChanges.
            options = (CrudOptions)ServiceManager.Options.StartEditGroup("CRUD");
            var selectProc = options.SelectOptions;

            txeProdecureNameTemplate.Text = selectProc.ProcedureNameTemplate;
            ProcedureTemplateEditor.Text = selectProc.ProcedureTemplate;
            cheReturnAllData.Checked = selectProc.ReturnAllData;
        }

        public override void ApplyChanges()
        {
            CrudOptions options = this.options;

            SelectOptions selectOptions = options.SelectOptions;
            selectOptions.ProcedureNameTemplate = txeProdecureNameTemplate.Text;
            selectOptions.ProcedureTemplate = ProcedureTemplateEditor.Text;
            selectOptions.ReturnAllData = cheReturnAllData.Checked;

            // Passing true here, and false in DiscardChanges, is what separates keeping the edits
            // from dropping them.
            ServiceManager.Options.FinishEditGroup("CRUD", true);
        }

        public override void DiscardChanges()
        {
            ServiceManager.Options.FinishEditGroup("CRUD", false);
        }

        public override void ResetPageToDefault(IOptionGroup optionGroup)
        {
            // Only the controls change here; the stored options keep their values until
            // ApplyChanges copies the controls in. The property-name strings must match those
            // declared in TemplateOptions and SelectOptions.
            SelectOptions options = this.options.SelectOptions;

            txeProdecureNameTemplate.Text = options.GetDefaultValue<string>("ProcedureNameTemplate");
            ProcedureTemplateEditor.Text = options.GetDefaultValue<string>("ProcedureTemplate");
            cheReturnAllData.Checked = options.GetDefaultValue<bool>("ReturnAllData");
        }

        public override bool ValidateControls()
        {
            string message;
            // ReturnAllData is not set because only the two templates are validated.
            bool result = OptionsController.IsValidOptions(new SelectOptions
            {
                ProcedureNameTemplate = txeProdecureNameTemplate.Text,
                ProcedureTemplate = ProcedureTemplateEditor.Text
            }, Validator, out message);
            if (!result)
            {
                ServiceManager.Messages.ShowError(this.FindForm(), message.ToString());
                return false;
            }
            return true;
        }
    }
}
