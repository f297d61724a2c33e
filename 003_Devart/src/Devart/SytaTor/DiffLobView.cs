/*
 * Shows two large values side by side in a split container for comparison, each side in the view
 * its own SingleLobViewModel builds. As the container resizes, the splitter stays at the middle of
 * the parent until the user first drags it, and a double click centres it again. The side that
 * holds the keyboard focus decides FocusedEditor, and text search goes on to that side's view.
 * LoadViews must run after construction before either side shows anything.
 */
namespace Devart.SytaTor
{
    using Devart.Shell;
    using Devart.Shell.Controls;
    using DevExpress.XtraEditors;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class DiffLobView : Devart.SytaTor.LobViewBase, ITextSearchProvider
    {
        private Devart.SytaTor.SingleLobViewModel leftItem;
        private Devart.SytaTor.SingleLobViewModel rightItem;
        private Devart.SytaTor.LobViewBase leftView;
        private Devart.SytaTor.LobViewBase rightView;
        private IContainer components;
        private SplitContainerControl splitContainer;
        private BorderControl lineTop1;
        private BorderControl lineBorder1;
        private BorderControl lineTop2;
        private BorderControl lineBorder2;
        public DiffLobView(Devart.SytaTor.SingleLobViewModel leftItem, Devart.SytaTor.SingleLobViewModel rightItem) : base()
        {
            this.InitializeComponent();
            this.splitContainer.SizeChanged += new EventHandler(this.SplitContainerSizeChanged);
            this.splitContainer.SplitterMoving += new SplitMovingEventHandler(this.SplitContainerSplitterMoving);
            this.leftItem = leftItem;
            this.rightItem = rightItem;
        }

        private void SplitContainerSizeChanged(Object sender, EventArgs e)
        {
            this.CenterSplitter();
        }

        private void SplitContainerSplitterMoving(Object sender, SplitMovingEventArgs e)
        {
            // Unhooking both handlers lets the user's own splitter position survive later resizes.
            // The double-click handler stays hooked, so centring can still be asked for.
            this.splitContainer.SplitterMoving -= new SplitMovingEventHandler(this.SplitContainerSplitterMoving);
            this.splitContainer.SizeChanged -= new EventHandler(this.SplitContainerSizeChanged);
        }
        public TextCompareControlType FocusedEditor
        {
            get
            {
                // The left side is checked first. With ?. and == true, the result is None while
                // LoadViews has not run and the views are null.
                if (this.leftView?.ContainsFocus == true)
                {
                    return TextCompareControlType.LeftEditor;
                }

                if (this.rightView?.ContainsFocus == true)
                {
                    return TextCompareControlType.RightEditor;
                }

                return TextCompareControlType.None;
            }
        }
        public void LoadViews()
        {
            this.leftView = this.leftItem.GetView();
            this.leftView.Dock = DockStyle.Fill;
            this.rightView = this.rightItem.GetView();
            this.rightView.Dock = DockStyle.Fill;
            // Clearing first also drops the border lines that InitializeComponent placed, and it
            // means a second call replaces the views instead of stacking them.
            this.splitContainer.Panel1.Controls.Clear();
            this.splitContainer.Panel1.Controls.Add(this.leftView);
            this.splitContainer.Panel2.Controls.Clear();
            this.splitContainer.Panel2.Controls.Add(this.rightView);
        }
        private void CenterSplitter()
        {
            if (this.Parent != null)
            {
                // The position is half the parent's width, e.g. 800 gives 400; with no parent yet,
                // the position is left as it is.
                this.splitContainer.SplitterPosition = this.Parent.Width / 2;
            }
        }
        private void SplitContainerDoubleClick(Object sender, EventArgs e)
        {
            this.CenterSplitter();
        }
        public int ItemCount
        {
            get
            {
                // No side has focus, so there is nothing to search and the count is 0.
                if (this.SearchTarget == null)
                {
                    return 0;
                }

                return this.SearchTarget.ItemCount;
            }
        }
        public ITextSearchProvider NextTarget
        {
            get
            {
                // The two sides are not chained for search; only the focused side is searched.
                return null;
            }
        }
        public ITextSearchProvider SearchTarget
        {
            get
            {
                if (this.FocusedEditor == TextCompareControlType.LeftEditor)
                {
                    // A view that is not a search provider yields null, and so does a control with
                    // no focused side.
                    return (this.leftView as ITextSearchProvider)?.SearchTarget;
                }
                else if (this.FocusedEditor == TextCompareControlType.RightEditor)
                {
                    return (this.rightView as ITextSearchProvider)?.SearchTarget;
                }
                else
                {
                    return null;
                }
            }
        }
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainerControl();
            this.lineTop1 = new BorderControl();
            this.lineBorder1 = new BorderControl();
            this.lineTop2 = new BorderControl();
            this.lineBorder2 = new BorderControl();
            ((ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.SuspendLayout();
            base.SuspendLayout();
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Margin = new Padding(0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.lineTop1);
            this.splitContainer.Panel1.Controls.Add(this.lineBorder1);
            this.splitContainer.Panel2.Controls.Add(this.lineTop2);
            this.splitContainer.Panel2.Controls.Add(this.lineBorder2);
            this.splitContainer.Size = new Size(150, 150);
            this.splitContainer.SplitterPosition = 69;
            this.splitContainer.TabIndex = 0;
            this.splitContainer.DoubleClick += new EventHandler(this.SplitContainerDoubleClick);
            this.lineTop1.Dock = DockStyle.Top;
            this.lineTop1.Location = new Point(0, 0);
            this.lineTop1.Name = "lineTop1";
            this.lineTop1.Size = new Size(68, 1);
            this.lineTop1.TabIndex = 0;
            this.lineBorder1.Dock = DockStyle.Right;
            this.lineBorder1.Location = new Point(68, 0);
            this.lineBorder1.Name = "lineBorder1";
            this.lineBorder1.Size = new Size(1, 150);
            this.lineBorder1.TabIndex = 1;
            this.lineTop2.Dock = DockStyle.Top;
            this.lineTop2.Location = new Point(1, 0);
            this.lineTop2.Name = "lineTop2";
            this.lineTop2.Size = new Size(75, 1);
            this.lineTop2.TabIndex = 0;
            this.lineBorder2.Dock = DockStyle.Left;
            this.lineBorder2.Location = new Point(0, 0);
            this.lineBorder2.Name = "lineBorder2";
            this.lineBorder2.Size = new Size(1, 150);
            this.lineBorder2.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "DiffLobView";
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
