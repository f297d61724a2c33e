/*
 * Wizard page that hosts a single SqlOptionsControl filling the page, and passes the
 * DataExportWizard to it for saving and loading.
 */
using System.Windows.Forms;

using Devart.Shell;
using Devart.Shell.Wizards;

using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
	
namespace Devart.SytaTor.Wizards
{
	internal class SqlOptionsPage : WizardPage
	{
		private SqlOptionsControl sqlOptionsControl;
		private DataExportWizard wizardWizardFrame;

		public SqlOptionsPage(IWizard wizard) : base(wizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitializeChildControls();

			// Casting here throws InvalidCastException unless the wizard is a DataExportWizard.
			wizardWizardFrame = (DataExportWizard)wizard;
		}

		public override void SaveState()
		{
			sqlOptionsControl.SaveState(wizardWizardFrame);
		}

		protected override void LoadStateInternal(bool reload)
		{
			// The control's state is loaded only on reload. Otherwise the values already shown are
			// kept.
			if (reload)
			{
				sqlOptionsControl.LoadState(wizardWizardFrame);
			}
		}

		private void InitializeComponent()
		{
			this.sqlOptionsControl = new SqlOptionsControl();
			this.SuspendLayout();
			// 
			// sqlOptionsControl
			// 
			this.sqlOptionsControl.CanPrefixDatabaseName = true;
			this.sqlOptionsControl.DmlType = Devart.SytaTor.DmlType.Insert;
			this.sqlOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sqlOptionsControl.Location = new System.Drawing.Point(8, 8);
			this.sqlOptionsControl.Margin = new System.Windows.Forms.Padding(0);
			this.sqlOptionsControl.MaximumSize = new System.Drawing.Size(584, 265);
			this.sqlOptionsControl.Name = "sqlOptionsControl";
			this.sqlOptionsControl.Size = new System.Drawing.Size(584, 265);
			this.sqlOptionsControl.TabIndex = 0;
			this.sqlOptionsControl.TableName = "";
			// 
			// SqlOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.sqlOptionsControl);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "SqlOptionsPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(600, 424);
			this.ResumeLayout(false);
		}

		private void InitializeChildControls()
		{
		}
	}
}
