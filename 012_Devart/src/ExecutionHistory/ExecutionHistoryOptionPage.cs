/*
 * Options page for execution history that wraps an ExecutionHistoryOptionView. LoadToControls
 * opens an edit of the "ExecutionHistoryOptions" group and binds the view to it; ApplyChanges then
 * ends the edit and commits, and DiscardChanges ends it without committing. Resetting rebinds the
 * view to a defaults group.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;

namespace ExecutionHistory
{
    internal class ExecutionHistoryOptionPage : BaseOptionsControl
    {
        #region Fields

        /// <summary>
        /// Indicates that you can reset page.
        /// </summary>
        public override bool CanResetPageDefaults { get { return true; } }

        /// <summary>
        /// Gets whether ResetPage should be used instead of showing the Custom page reset dialog.
        /// </summary>
        public override bool CustomResetPageDefault { get { return true; } }

        /// <summary>
        /// The editable group returned by StartEditGroup; the view edits this instance.
        /// </summary>
        private IExecutionHistoryOptions executionHistoryOption;

        private IContainer components;

        private ExecutionHistoryOptionView executionHistoryOptionView;

        #endregion

        #region Constructors

        public ExecutionHistoryOptionPage()
        {
            InitializeComponent();
        }

        #endregion

        public override string OptionGroupId
        {
            get { return "ExecutionHistoryOptions"; }
        }

        public override string HelpKeyword
        {
            get { return ExecutionHistoryHelp.OptionsTypeName; }
        }


        public override void LoadToControls()
        {
            base.LoadToControls();

            // Begins an edit that must be closed by FinishEditGroup, either in ApplyChanges
            // (commit) or in DiscardChanges (discard).
            executionHistoryOption = (IExecutionHistoryOptions)ServiceManager.Options.StartEditGroup("ExecutionHistoryOptions");

            executionHistoryOptionView.BindOptions(executionHistoryOption);
        }

        public override bool ValidateControls()
        {
            // The folder is checked before base validation runs.
            executionHistoryOptionView.ValidateFolder();
            return base.ValidateControls();
        }


        public override void ApplyChanges()
        {
            base.ApplyChanges();
            ServiceManager.Options.FinishEditGroup("ExecutionHistoryOptions", true);
        }

        public override void DiscardChanges()
        {
            base.DiscardChanges();
            ServiceManager.Options.FinishEditGroup("ExecutionHistoryOptions", false);
        }


        /// <summary>
        /// The defaults are filled in first so that both base and the view see them, then the view
        /// is rebound so its controls show the defaults.
        /// </summary>
        public override void ResetPageToDefault(IOptionGroup defaults)
        {
            defaults.SetDefaults();
            base.ResetPageToDefault(defaults);
            executionHistoryOptionView.BindOptions((IExecutionHistoryOptions)defaults);
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.executionHistoryOptionView = new ExecutionHistoryOptionView();
            this.SuspendLayout();
            // 
            // executionHistoryOptionView
            // 
            this.executionHistoryOptionView.Dock = DockStyle.Fill;
            this.executionHistoryOptionView.Location = new Point(0, 0);
            this.executionHistoryOptionView.Margin = new Padding(0);
            this.executionHistoryOptionView.Name = "executionHistoryOptionView";
            this.executionHistoryOptionView.Size = new Size(634, 407);
            this.executionHistoryOptionView.TabIndex = 4;
            // 
            // ExecutionHistoryOptionPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.executionHistoryOptionView);
            this.Margin = new Padding(0);
            this.Name = "ExecutionHistoryOptionPage";
            this.Size = new Size(634, 407);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
