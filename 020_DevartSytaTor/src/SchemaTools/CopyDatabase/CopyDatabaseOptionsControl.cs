/*
 * Shows the "CopyDatabase" option group in an options grid and ties it to the shell's edit cycle.
 * LoadToControls begins an edit of the group and loads it into the grid; ApplyChanges ends that
 * edit and keeps the changes, and DiscardChanges ends it and drops them. The help keyword comes
 * from whatever group the grid currently holds.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
	/// <summary>
	/// Copy Databases options control.
	/// </summary>
	public class CopyDatabaseOptionsControl : BaseOptionsControl
	{
        private System.ComponentModel.IContainer components;
        private OptionsEditControl optionsControl;
        private LabelControl lbCaption;

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyDatabaseOptionsControl"/> class.
        /// </summary>
        public
        CopyDatabaseOptionsControl()
        {
            InitializeComponent();
            LocalizeStrings();

            // Opens a cell editor on mouse down, so one click is enough to change a value.
            optionsControl.GridView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
        }

        /// <summary>
        /// Gets the help keyword.
        /// </summary>
        public
        override string HelpKeyword
        {
            get
            {
                // Returns null until a group is loaded or when the loaded group is not
                // CopyDatabaseOptions.
                return (this.optionsControl.OptionGroup as CopyDatabaseOptions)?.GetHelpKeyword();
            }
        }

        /// <summary>
        /// Loads form data.
        /// </summary>
        public
        override void
        LoadToControls()
        {
            base.LoadToControls();

			// Starts an edit of the group, so the grid changes an editable group until it is
			// finished below.
			IOptionGroup group = ServiceManager.Options.StartEditGroup("CopyDatabase");
			optionsControl.LoadOptionsGroup(group, null);
        }

        /// <summary>
        /// Saves form data.
        /// </summary>
        public
        override void
        ApplyChanges()
        {
            base.ApplyChanges();

            // Passing true ends the edit started in LoadToControls and keeps the grid's changes.
            ServiceManager.Options.FinishEditGroup("CopyDatabase", true);
        }

        /// <summary>
        /// Cancels changes in options.
        /// </summary>

        public
        override void
        DiscardChanges()
        {
            base.DiscardChanges();

            // Passing false ends the same edit and drops the grid's changes.
            ServiceManager.Options.FinishEditGroup("CopyDatabase", false);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="CopyDatabaseOptionsControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected
        override void
        Dispose(
            bool disposing
        )
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.optionsControl = new OptionsEditControl();
            this.lbCaption = new LabelControl();
            this.SuspendLayout();
            // 
            // optionsControl
            // 
            this.optionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.optionsControl.EnableDefaultButtons = false;
            this.optionsControl.HideSingleCategory = true;
            this.optionsControl.Location = new System.Drawing.Point(0, 0);
            this.optionsControl.Margin = new System.Windows.Forms.Padding(0);
            this.optionsControl.Name = "optionsControl";
            this.optionsControl.OptionsId = null;
            this.optionsControl.Padding = new System.Windows.Forms.Padding(0);
            this.optionsControl.ShowDefaultButtons = false;
            this.optionsControl.ShowDescription = true;
            this.optionsControl.Size = new System.Drawing.Size(408, 292);
            this.optionsControl.TabIndex = 1;
            this.optionsControl.VisibleButtons = OptionsEditControl.DefaultButtons.None;
            // 
            // lbCaption
            // 
            this.lbCaption.Location = new System.Drawing.Point(0, 4);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(121, 13);
            this.lbCaption.TabIndex = 0;
            this.lbCaption.Text = "Copy Databases options:";
            // 
            // CopyDatabaseOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.optionsControl);
            this.Name = "CopyDatabaseOptionsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void LocalizeStrings()
        {
            // Runs after InitializeComponent, replacing the designer's fixed caption with the
            // resource string.
            this.lbCaption.Text = SchemaToolsRes.CopyDatabaseOptionsControl_lbCaption_Text;
        }
    }
}
