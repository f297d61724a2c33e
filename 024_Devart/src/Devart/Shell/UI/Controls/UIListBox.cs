/*
 * Owner-drawn list box that shows wizard steps (WizardPageInfo items) and raises StepClick when a
 * step is chosen. A step counts as chosen when the left button is pressed and released over the
 * same navigable item, or when Enter is pressed. Mouse handlers track two indexes: mouseDownItem,
 * the pending press, and mouseOverItem, the hovered item. They repaint single items directly for
 * hot-tracking, underlining and a hand cursor. WndProc fills the area below the last item itself
 * and suppresses background erasing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Wizards;

namespace Devart.Shell.UI.Controls {
    using DevExpress.Utils.Drawing;

    /// <summary>
    /// Receives the index of the step that was clicked or confirmed with Enter.
    /// </summary>
    internal delegate void StepClickEventHandler(object sender, int index);

    internal class DevexBEListBox : ListBox
    {
        #region Private fields

        /// <summary>
        /// When false, neither the selected nor the hovered item gets the highlight fill.
        /// </summary>
        private bool allowSelect;
        private bool underlineItems;
        private bool hotTrackItems;
        private bool changeCursor = true;
        /// <summary>
        /// Non-null exactly while the hand cursor is shown; it holds the cursor to put back.
        /// </summary>
        private Cursor oldCursor;

        private Color itemsColor = Color.Black;
        private Color hoverItemColor = Color.Black;
        private Color selectedItemColor = Color.White;
        /// <summary>
        /// Text colour for non-navigable items that are not drawn highlighted.
        /// </summary>
        private Color disabledItemColor = SystemColors.Control;
        #endregion

        #region Constructors

        public DevexBEListBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Turning the setting on or off restores any cursor replaced by the hand.
        /// </summary>
        public bool ChangeCursor
        {
            get
            {
                return changeCursor;
            }
            set
            {
                this.changeCursor = value;

                if (this.oldCursor != null)
                {
                    this.Cursor = this.oldCursor;
                    this.oldCursor = null;
                }
            }
        }
        public bool UnderlineItems
        {
            get
            {
                return underlineItems;
            }
            set
            {
                underlineItems = value;
            }
        }
        public bool HotTrackItems
        {
            get
            {
                return hotTrackItems;
            }
            set
            {
                hotTrackItems = value;
            }
        }
        public Color ItemsColor
        {
            get
            {
                return itemsColor;
            }
            set
            {
                itemsColor = value;
            }
        }
        /// <summary>
        /// Fill colour behind selected items and, with HotTrackItems, the hovered item; not a text
        /// colour.
        /// </summary>
        public Color HoverItemColor
        {
            get
            {
                return hoverItemColor;
            }
            set
            {
                hoverItemColor = value;
            }
        }
        public bool AllowSelect
        {
            get
            {
                return allowSelect;
            }
            set
            {
                allowSelect = value;
            }
        }
        /// <summary>
        /// Text colour used on top of the HoverItemColor fill.
        /// </summary>
        public Color SelectedItemColor
        {
            get
            {
                return selectedItemColor;
            }
            set
            {
                selectedItemColor = value;
            }
        }
        public Color DisabledItemColor
        {
            get
            {
                return disabledItemColor;
            }
            set
            {
                disabledItemColor = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns true on a count mismatch without comparing items, for example 3 items against 4
        /// steps. Otherwise it compares by position through IEquatable&lt;WizardPageInfo&gt;, so
        /// every item must implement that interface or the cast throws.
        /// </summary>
        public bool IsDifferent(IList<WizardPageInfo> steps)
        {
            if (this.Items.Count != steps.Count)
            {
                return true;
            }

            for (var i = 0; i < this.Items.Count; i++)
            {
                if (!((IEquatable<WizardPageInfo>)this.Items[i]).Equals(steps[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the list inside BeginUpdate/EndUpdate and then widens the control if a step
        /// name does not fit. The width never shrinks.
        /// </summary>
        public void SetStepItems(IList<WizardPageInfo> items)
        {
            this.BeginUpdate();
            this.Items.Clear();
            foreach (WizardPageInfo item in items)
            {
                this.Items.Add(item);
            }
            this.AdjustItemWidth();
            this.EndUpdate();
        }

        #endregion

        #region Overrides

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Draw nothing for an empty or not existed list item (ListBox robustness).
            if (e.Index == -1 || e.Index >= this.Items.Count)
            {
                base.OnDrawItem(e);
                return;
            }

            // A step without AllowNavigation is drawn in the disabled colour unless it is
            // highlighted.
            var enabled = this.IsAllowSelectIndex(e.Index);
            Color color = this.itemsColor;
            bool skinBackgroundDrawed = false;

            // A highlighted item, selected or hovered, gets the fill and the selected text colour
            // whatever its navigability.
            if (allowSelect)
            {
                skinBackgroundDrawed = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                // A hovered item is filled like a selected one.
                if (skinBackgroundDrawed || (hotTrackItems && mouseOverItem == e.Index))
                {
                    skinBackgroundDrawed = true;
                    using (SolidBrush brush = new SolidBrush(HoverItemColor))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                    color = SelectedItemColor;
                }
            }
            if (!skinBackgroundDrawed)
            {
                using (SolidBrush brush = new SolidBrush(this.BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                if (!enabled)
                {
                    color = DisabledItemColor;
                }
            }
            // Underlining applies only to the hovered item, and only when it is navigable.
            var font = enabled && underlineItems && mouseOverItem == e.Index ? new Font(e.Font, FontStyle.Underline)
                : e.Font;

            GraphicsCache graphicsCache = new GraphicsCache(e.Graphics);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            // Text starts 8 px from the left edge and is centred vertically; AdjustItemWidth adds
            // the same 8 px.
            Rectangle r = new Rectangle(8, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            using (var brush = new SolidBrush(color))
            {
                graphicsCache.DrawString(this.Items[e.Index].ToString(), font, brush, r, sf);
            }
            graphicsCache.Dispose();
            sf.Dispose();
        }

        /// <summary>
        /// 0x000F is WM_PAINT and 0x0014 is WM_ERASEBKGND. On paint, the strip below the last item
        /// is filled with BackColor before the default handling runs. Erase messages return 0
        /// without reaching the base, so the default background erase is skipped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x000F)
            {
                var restClientRectangle = this.CalculateBrushedRectangle();

                var graphics = Graphics.FromHwnd(m.HWnd);
                this.OverriddenPaint(graphics, restClientRectangle);
                graphics.Dispose();
            }
            else if (m.Msg == 0x014)
            {
                m.Result = new System.IntPtr(0);
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Moving off the pressed item cancels the press, so releasing over a different item raises
        /// no StepClick.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int index = this.GetItemAt(e.X, e.Y);

            if ((mouseDownItem > -1) && (index != mouseDownItem))
            {
                mouseDownItem = -1;
            }

            this.SetMouseOverItem(index);
        }

        /// <summary>
        /// Clears hover and any pending press; the control repaints only if an item was hovered.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouseDownItem = -1;
            if (mouseOverItem != -1)
            {
                mouseOverItem = -1;
                this.Refresh();
            }
            else
            {
                mouseOverItem = -1;
            }
        }

        /// <summary>
        /// Fires StepClick only when the release lands on the same item that was pressed and that
        /// item allows navigation; the pending press is then cleared either way.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                int index = this.GetItemAt(e.X, e.Y);
                if ((index >= 0) && (index == mouseDownItem) && this.IsAllowSelectIndex(index))
                {
                    this.OnStepClick(index);
                }

                mouseDownItem = -1;
            }
        }

        /// <summary>
        /// A press outside any item is stored as -1, so no click can follow it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                mouseDownItem = this.GetItemAt(e.X, e.Y);
                if ((mouseDownItem < 0) || (mouseDownItem >= Items.Count))
                {
                    mouseDownItem = -1;
                }
            }
        }

        protected virtual void OnStepClick(int index)
        {
            if (this.StepClick != null)
            {
                this.StepClick(this, index);
            }
        }

        /// <summary>
        /// Narrows IndexFromPoint to the item's row band spanning the full width, from
        /// index*ItemHeight for ItemHeight pixels; with ItemHeight 20, item 2 covers y 40 to 59.
        /// Returns -1 for points outside that band.
        /// </summary>
        protected virtual int GetItemAt(int x, int y)
        {
            int index = this.IndexFromPoint(x, y);
            if (index >= 0)
            {
                using (var graphics = this.CreateGraphics())
                {
                    var size = graphics.MeasureString(this.Items[index].ToString(), this.Font);
                    var itemRect = new Rectangle(0, index * this.ItemHeight, this.Width, this.ItemHeight);
                    if (!itemRect.Contains(x, y))
                    {
                        return -1;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Enter raises StepClick with SelectedIndex, which is -1 when nothing is selected;
        /// AllowNavigation is not checked here.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == '\r') // An enter key was pressed
            {
                this.OnStepClick(this.SelectedIndex);
            }
        }
        #endregion

        /// <summary>
        /// Uses the widest measured text plus the 8 px text offset; a widest text of 101.3 px gives
        /// ceil 102 plus 8, which is 110. The client area only grows and never shrinks.
        /// </summary>
        private void AdjustItemWidth()
        {
            if (Items.Count == 0) return;
            float maxSizeTextWidth = 0F;

            using (var graphics = this.CreateGraphics())
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    SizeF size = graphics.MeasureString(Items[i].ToString(), this.Font);
                    if (size.Width > maxSizeTextWidth)
                    {
                        maxSizeTextWidth = size.Width;
                    }
                }
            }
            var width = Convert.ToInt32(Math.Ceiling(maxSizeTextWidth)) + 8;
            if (width > this.ClientSize.Width)
            {
                this.ClientSize = new Size(width, this.ClientSize.Height);
                this.Refresh();
            }
        }

        #region Drawing

        /// <summary>
        /// Redraws one item immediately through OnDrawItem instead of invalidating the whole list;
        /// it is marked Selected only when it is the SelectedIndex.
        /// </summary>
        private void RepaintItem(int index)
        {
            using (var graphics = this.CreateGraphics())
            {
                var state = DrawItemState.None;
                if (this.SelectedIndex == index)
                {
                    state |= DrawItemState.Selected;
                }

                var info = new DrawItemEventArgs(graphics, this.Font, this.GetItemRectangle(index), index, state);
                this.OnDrawItem(info);
            }
        }

        /// <summary>
        /// The hand cursor appears only when entering a navigable item and is restored only on
        /// leaving all items. When the hovered index changes, the old item is repainted
        /// (bounds-checked, since the list may have been refilled) and then the new one.
        /// </summary>
        private void SetMouseOverItem(int index)
        {
            if (index >= 0)
            {
                if (changeCursor && oldCursor == null && IsAllowSelectIndex(index))
                {
                    oldCursor = this.Cursor;
                    this.Cursor = Cursors.Hand;
                }

                if (mouseOverItem != index)
                {
                    var prevSelectedIndex = mouseOverItem;
                    mouseOverItem = index;
                    if (prevSelectedIndex >= 0 && prevSelectedIndex < this.Items.Count)
                    {
                        this.RepaintItem(prevSelectedIndex);
                    }

                    this.RepaintItem(mouseOverItem);
                }
            }
            else
            {
                if (changeCursor && oldCursor != null)
                {
                    this.Cursor = oldCursor;
                    oldCursor = null;
                }

                if (mouseOverItem != -1)
                {
                    var prevSelectedIndex = mouseOverItem;
                    mouseOverItem = -1;
                    if (prevSelectedIndex < this.Items.Count)
                    {
                        this.RepaintItem(prevSelectedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Hook for painting the unused area below the items; by default it fills it with
        /// BackColor.
        /// </summary>
        protected virtual void OverriddenPaint(Graphics graphics, Rectangle paintRectangle)
        {
            using (var brush = new SolidBrush(this.BackColor))
            {
                graphics.FillRectangle(brush, paintRectangle);
            }
        }

        /// <summary>
        /// The region from the bottom of the last item to the bottom of the control. Three 20 px
        /// items in a 200 px control give (0, 60, Width, 140). An empty list gives the whole
        /// control.
        /// </summary>
        protected Rectangle CalculateBrushedRectangle()
        {
            var lastItemRectangle = Rectangle.Empty;
            if (this.Items.Count > 0)
            {
                lastItemRectangle = this.GetItemRectangle(this.Items.Count - 1);
            }

            return new Rectangle(0, lastItemRectangle.Bottom, this.Width, this.Height - lastItemRectangle.Bottom);
        }

        #endregion

        /// <summary>
        /// Casts without checking, so the item must be a WizardPageInfo and the index must be in
        /// range.
        /// </summary>
        private bool IsAllowSelectIndex(int index)
        {
            return ((WizardPageInfo)Items[index]).AllowNavigation;
        }

        #region Events

        public event StepClickEventHandler StepClick;
        #endregion

        #region Private fields

        /// <summary>
        /// -1 means no pending left-button press; otherwise it holds the index where the press
        /// began.
        /// </summary>
        private int mouseDownItem = -1;
        private int mouseOverItem = -1;
        #endregion
    }
}
