/*
 * Dialog that hosts a single control filling its client area. InitWindow sizes the window to the
 * control plus 8 pixels on each side and makes that the minimum size. Escape closes the dialog,
 * and a localized resource replaces the designer title.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.SchemaTools;
using Devart.Shell.Controls;

namespace Devart.SytaTor.SchemaTools
{
    internal class RunScriptOnMultipleTargetsForm : SizeableDialog
    {
        private IContainer components;

        public RunScriptOnMultipleTargetsForm()
        {
            this.InitializeComponent();
            this.InitializeResource();
        }

        public void InitWindow(Control control)
        {
            control.Dock = DockStyle.Fill;
            // Example: a 300×200 control gives a 316×216 client area, matching Padding(8) on every
            // side.
            this.ClientSize = control.Size + new Size(16, 16);
            this.MinimumSize = this.Size;
            this.Controls.Add(control);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 261);
            this.Name = "RunScriptOnMultipleTargets";
            this.Padding = new Padding(8);
            this.Text = "Run On Multiple Targets";
            this.ResumeLayout(false);
        }

        private void InitializeResource()
        {
            this.Text = SchemaToolsRes.RunScriptOnMultipleTargetsForm_this_Text;
        }
    }
}
