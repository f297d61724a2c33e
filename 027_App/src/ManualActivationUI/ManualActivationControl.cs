/*
 * User control for manual activation. It shows a read-only activation request bound to a view
 * model and forwards the copy, save and load buttons to that view model's commands. SetViewModel
 * must be called before any button is clicked, because each click handler calls the view model
 * without a null check.
 */
namespace ManualActivationUI
{
    using System;
    using System.Windows.Forms;
    using ActivationRequests;
    using DevExpress.Utils;
    using Devart.SytaTor;
    using Devart.Shell.Common.Utils;
    using Devart.Shell.Controls;

    internal partial class ManualActivationControl : ScalableControl
    {
        private ActivationRequestViewModel viewModel;

        public ManualActivationControl()
        {
            InitializeComponent();
            InitResources();
        }

        #region View model

        public ActivationRequestViewModel GetViewModel()
        {
            return this.viewModel;
        }

        /// <summary>
        /// Rebinds only when a different instance is passed. The old binding is cleared first
        /// because Windows Forms rejects a second binding on the same Text property.
        /// </summary>
        public void SetViewModel(ActivationRequestViewModel value)
        {
            if (this.viewModel != value)
            {
                this.viewModel = value;
                this.edActivationRequest.DataBindings.Clear();
                // The read-only editor's Text follows the view model's ActivationRequest property.
                this.edActivationRequest.DataBindings.Add(@"Text", this.viewModel, @"ActivationRequest");
            }
        }

        #endregion

        /// <summary>
        /// Copy, save and load each run a command object supplied by the view model, so their
        /// behaviour lives there and not in this control.
        /// </summary>
        private void btCopy_Click(object sender, EventArgs e)
        {
            viewModel.GetCopyCommand().Execute(null);
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            viewModel.GetSaveCommand().Execute(null);
        }

        private void btLoad_Click(object sender, EventArgs e)
        {
            viewModel.GetBrowseCommand().Execute(null);
        }

        private void lbStep1_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            // Opens the target of the hyperlink clicked in the step 1 label.
            MiscUtils.OpenLinkNewWindow(e.Link);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces the designer texts and tooltips with localized resources. It must run after
        /// InitializeComponent, which the constructor ensures.
        /// </summary>
        private void InitResources()
        {
            this.lbStep2.Text = TrialRes.ManualActivationControl_lbStep2_Text;
            this.btCopy.Text = TrialRes.ManualActivationControl_btCopy_Text;
            this.btSave.Text = TrialRes.ManualActivationControl_btSave_Text;
            this.btLoad.Text = TrialRes.ManualActivationControl_btLoad_Text;
            this.btCopy.ToolTip = TrialRes.ManualActivationControl_btCopy_ToolTip;
            this.btSave.ToolTip = TrialRes.ManualActivationControl_btSave_ToolTip;
            this.btLoad.ToolTip = TrialRes.ManualActivationControl_btLoad_ToolTip;
            this.lbStep1.Text = TrialRes.ManualActivationControl_lbStep1_Text;
        }
    }
}
