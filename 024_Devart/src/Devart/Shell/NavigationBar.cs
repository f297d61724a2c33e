/*
 * A panel holding two sorted, owner-drawn drop-down lists side by side, with CbTypes on the left
 * and CbMembers on the right, resized together.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell {
    internal class NavigationBar : Panel {
        public ComboBox CbTypes { get; private set; }
        public ComboBox CbMembers { get; private set; }

        public NavigationBar() {
            InitializeComponent();
        }

        protected override void OnSizeChanged(System.EventArgs e) {
            base.OnSizeChanged(e);
            this.SuspendLayout();
            // Each box gets half the width less 3, leaving a 6-pixel gap: a 906-pixel panel gives
            // two 450-pixel boxes, with the right one starting at 456.
            var width = this.Width / 2 - 3;
            this.CbTypes.Width = width;
            this.CbMembers.Width = width;
            this.CbMembers.Left = this.CbTypes.Left + width + 6;
            this.ResumeLayout();
        }

        private void InitializeComponent() {
            this.CbMembers = new ComboBox();
            this.CbTypes = new ComboBox();
            this.SuspendLayout();
            this.CbMembers.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.CbMembers.DrawMode = DrawMode.OwnerDrawFixed;
            this.CbMembers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbMembers.FormattingEnabled = true;
            this.CbMembers.Sorted = true;
            this.CbMembers.Location = new Point(464, 2);
            this.CbMembers.Name = "CbMembers";
            this.CbMembers.Size = new Size(440, 22);
            this.CbMembers.TabIndex = 2;
            this.CbTypes.DrawMode = DrawMode.OwnerDrawFixed;
            this.CbTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbTypes.FormattingEnabled = true;
            this.CbTypes.Sorted = true;
            this.CbTypes.Location = new Point(0, 2);
            this.CbTypes.Name = "CbTypes";
            this.CbTypes.Size = new Size(456, 22);
            this.CbTypes.TabIndex = 1;
            this.Controls.Add(this.CbMembers);
            this.Controls.Add(this.CbTypes);

            this.TabIndex = 3;
            this.ResumeLayout(false);
        }
    }
}
