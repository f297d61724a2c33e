/*
 * A resizable dialog that shows a description label above a code editor, with OK and Cancel
 * buttons that close it with matching results. The constructor builds the layout and sets the
 * button text. It then creates an editor through ServiceManager.TextEditors, sets its "AllowSplit"
 * property to false and docks it into the editor panel. Editor returns that same instance.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;

namespace jQO2
{
	internal class CodeEditorForm : SizeableDialog, ICodeEditorForm
	{
		private LabelControl descriptionLabel;

		private Control editorControl;

		private System.Windows.Forms.TableLayoutPanel layoutPanel;

		private System.Windows.Forms.Panel editorPanel;

		private SimpleButton cancelButton;

		private SimpleButton okButton;

		public string Caption
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		public string CodeDescription
		{
			get
			{
				return descriptionLabel.Text;
			}
			set
			{
				descriptionLabel.Text = value;
			}
		}

		public ICodeEditor Editor
		{
			get
			{
				return (ICodeEditor)(object)editorControl;
			}
		}

		string ICodeEditorForm.HelpKeyword
		{
			get
			{
				return base.HelpKeyword;
			}
			set
			{
				base.HelpKeyword = value;
			}
		}

		DialogResult ICodeEditorForm.ShowDialog()
		{
			return base.ShowDialog();
		}

		public CodeEditorForm()
		{
			InitializeComponent();
			okButton.Text = GlossaryRes.OkButton;
			cancelButton.Text = GlossaryRes.CancelButton;
			// Editor later casts editorControl back to ICodeEditor, so the created editor must
			// implement ICodeEditor and IPropertyProvider and also be a Control.
			ICodeEditor codeEditor = (ICodeEditor)(object)ServiceManager.TextEditors.CreateEditor((TextEditorType)2);
			((IPropertyProvider)codeEditor).SetProperty("AllowSplit", false);
			editorControl = (Control)(object)codeEditor;
			editorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			editorPanel.Controls.Add(editorControl);
		}

		private void InitializeComponent()
		{
			descriptionLabel = new DevExpress.XtraEditors.LabelControl();
			okButton = new DevExpress.XtraEditors.SimpleButton();
			layoutPanel = new System.Windows.Forms.TableLayoutPanel();
			cancelButton = new DevExpress.XtraEditors.SimpleButton();
			editorPanel = new System.Windows.Forms.Panel();
			layoutPanel.SuspendLayout();
			SuspendLayout();
			layoutPanel.SetColumnSpan(descriptionLabel, 2);
			descriptionLabel.Location = new System.Drawing.Point(3, 0);
			descriptionLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 8);
			descriptionLabel.Name = "lbCaption";
			descriptionLabel.Size = new System.Drawing.Size(0, 13);
			descriptionLabel.TabIndex = 0;
			okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new System.Drawing.Point(585, 392);
			okButton.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
			okButton.Name = "btOK";
			okButton.Size = new System.Drawing.Size(75, 25);
			okButton.TabIndex = 2;
			layoutPanel.ColumnCount = 2;
			layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			layoutPanel.Controls.Add(okButton, 0, 2);
			layoutPanel.Controls.Add(cancelButton, 1, 2);
			layoutPanel.Controls.Add(descriptionLabel, 0, 0);
			layoutPanel.Controls.Add(editorPanel, 0, 1);
			layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			layoutPanel.Location = new System.Drawing.Point(8, 8);
			layoutPanel.Name = "tlpLayout";
			layoutPanel.RowCount = 3;
			layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			layoutPanel.Size = new System.Drawing.Size(743, 417);
			layoutPanel.TabIndex = 5;
			cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(668, 392);
			cancelButton.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			cancelButton.Name = "btCancel";
			cancelButton.Size = new System.Drawing.Size(75, 25);
			cancelButton.TabIndex = 3;
			editorPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			layoutPanel.SetColumnSpan(editorPanel, 2);
			editorPanel.Location = new System.Drawing.Point(0, 20);
			editorPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			editorPanel.Name = "pnEditor";
			editorPanel.Size = new System.Drawing.Size(743, 364);
			editorPanel.TabIndex = 5;
			base.AcceptButton = okButton;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.CancelButton = cancelButton;
			base.ClientSize = new System.Drawing.Size(759, 433);
			base.Controls.Add(layoutPanel);
			MinimumSize = new System.Drawing.Size(320, 200);
			base.Name = "CodeEditorForm";
			base.Padding = new System.Windows.Forms.Padding(8);
			layoutPanel.ResumeLayout(false);
			layoutPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
