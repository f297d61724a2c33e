/*
 * Options page for the delete procedure's name template and code template within the "CRUD" option
 * group. LoadToControls opens an edit session with StartEditGroup and keeps the returned group.
 * ApplyChanges writes the controls back and commits the session, while DiscardChanges ends it
 * without saving. ApplyChanges and ResetPageToDefault read that stored group, so LoadToControls
 * must run first. The code editor and template validator are created on first use from the
 * container.
 */
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	[OptionPage(Id = "CRUD.DeleteOptions", Category = "CRUD", Name = "CrudDeleteOptionsPage", Resource = typeof(SqlCompleteSR), Order = 40, Feature = "CRUDOptionsPage")]
	public partial class DeleteOptionsPage : BaseOptionsControl
	{
		public DeleteOptionsPage(IIocContainer container)
		{
			this.InitializeComponent();
			this.ApplyResources1();
			this.container = container;
		}

		public override bool CanResetPageDefaults
		{
			get
			{
				return true;
			}
		}

		public override bool CustomResetPageDefault
		{
			get
			{
				return true;
			}
		}

		public override bool IsPageAvailable
		{
			get
			{
				// The standalone shell always shows the page; other hosts show it only when the
				// CRUD feature is available.
				return ServiceManager.Shell.IdeType == IdeType.Standalone || ServiceManager.Features.IsAvailable("CRUD");
			}
		}

		public override string NotificationText
		{
			get
			{
				return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.Product);
			}
		}

		private ICodeEditor CodeEditor
		{
			get
			{
				if (this.codeEditor == null)
				{
					// Created on first access and placed into the panel; LoadToControls is the
					// usual first access.
					this.codeEditor = TemplateEditorHelper.CreateEditor(this.container);
					TemplateEditorHelper.ConfigureEditor(this.codeEditor, this.panel);
				}
				return this.codeEditor;
			}
		}

		private ITemplateValidator TemplateValidator
		{
			get
			{
				ITemplateValidator result;
				// Resolved once and cached for later validations.
				if ((result = this.templateValidator) == null)
				{
					result = (this.templateValidator = this.container.Resolve<ITemplateValidator>(new object[0]));
				}
				return result;
			}
		}

		public override void LoadToControls()
		{
			this.options = (CrudOptions)ServiceManager.Options.StartEditGroup("CRUD");
			DeleteOptions deleteOptions = this.options.DeleteOptions;
			this.txeProdecureNameTemplate.Text = deleteOptions.ProcedureNameTemplate;
			this.CodeEditor.Text = deleteOptions.ProcedureTemplate;
		}

		public override void ApplyChanges()
		{
			DeleteOptions deleteOptions = this.options.DeleteOptions;
			deleteOptions.ProcedureNameTemplate = this.txeProdecureNameTemplate.Text;
			deleteOptions.ProcedureTemplate = this.CodeEditor.Text;
			ServiceManager.Options.FinishEditGroup("CRUD", true);
		}

		public override void DiscardChanges()
		{
			ServiceManager.Options.FinishEditGroup("CRUD", false);
		}

		public override void ResetPageToDefault(IOptionGroup optionGroup)
		{
			DeleteOptions deleteOptions = this.options.DeleteOptions;
			// Only the controls change; the stored options keep their values until ApplyChanges.
			this.txeProdecureNameTemplate.Text = deleteOptions.GetDefaultValue<string>("ProcedureNameTemplate");
			this.CodeEditor.Text = deleteOptions.GetDefaultValue<string>("ProcedureTemplate");
		}

		public override bool ValidateControls()
		{
			string message;
			// Validates a fresh DeleteOptions built from the control text, so the edited group is
			// not touched by a failed check.
			if (OptionsController.IsValidOptions(new DeleteOptions
			{
				ProcedureNameTemplate = this.txeProdecureNameTemplate.Text,
				ProcedureTemplate = this.CodeEditor.Text
			}, this.TemplateValidator, out message))
			{
				return true;
			}
			// The error is shown against the form that contains this page.
			ServiceManager.Messages.ShowError(base.FindForm(), message.ToString());
			return false;
		}

		private CrudOptions options;

		private readonly IIocContainer container;

		private ITemplateValidator templateValidator;

		private ICodeEditor codeEditor;
	}
}
