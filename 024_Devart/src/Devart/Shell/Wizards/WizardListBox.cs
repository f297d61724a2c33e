/*
 * Owner-drawn list box for the wizard's step pane that shows WizardPageInfo items and raises
 * ItemClick when a step is chosen. Only steps whose AllowNavigation is true can be clicked or
 * activated with Enter. Mouse movement tracks a hovered index that drives the hand cursor, an
 * optional underline and an optional selection-style fill, and that item is repainted at once
 * through ReDraw. A click counts only when the left button goes down and up over the same enabled
 * item. On paint the strip below the last item is filled with the back colour, and default
 * background erasing is skipped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Wizards
{

    /// <summary>
    /// Implements a list box that is used for the Wizard Form's Step navigation pane
    /// </summary>
    internal class WizardListBox : System.Windows.Forms.ListBox
    {
        public WizardListBox()
        {
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }

        #region Properties

        /// <summary>
        /// Turning the property off while the hand cursor is shown restores the saved cursor at
        /// once.
        /// </summary>
        public bool UseHandCursor
        {
            get { return useHandCursor; }
            set
            {
                useHandCursor = value;
                if (oldCursor != null)
                {
                    Cursor = oldCursor;
                    oldCursor = null;
                }
            }
        }

        public bool UnderlineCandidate
        {
            get { return underlineCandidate; }
            set { underlineCandidate = value; }
        }

        public bool MoveSelection
        {
            get { return moveSelection; }
            set { moveSelection = value; }
        }

        public System.Drawing.Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public System.Drawing.Color SelectedItemBackgroundColor
        {
            get { return selectedItemBackColor; }
            set { selectedItemBackColor = value; }
        }

        public bool DrawSelectedBackground
        {
            get { return drawSelectedBackground; }
            set { drawSelectedBackground = value; }
        }

        public System.Drawing.Color SelectedTextColor
        {
            get { return selectedTextColor; }
            set { selectedTextColor = value; }
        }

        public System.Drawing.Color DisabledTextColor
        {
            get { return disabledTextColor; }
            set { disabledTextColor = value; }
        }

        #endregion

        /// <summary>
        /// True when the count differs or any position holds an unequal step. Each item must
        /// implement IEquatable of WizardPageInfo, or the cast throws. Example: three items against
        /// four steps returns true without comparing.
        /// </summary>
        public bool NeedToUpdate(System.Collections.Generic.IList<WizardPageInfo> steps)
        {
            if (Items.Count != steps.Count)
                return true;
            for (int i = 0; i < Items.Count; i++)
            {
                if (!((IEquatable<WizardPageInfo>)Items[i]).Equals(steps[i]))
                    return true;
            }
            return false;
        }

        public void Update(System.Collections.Generic.IList<WizardPageInfo> steps)
        {
            BeginUpdate();
            Items.Clear();
            // The hover index is reset because it pointed into the old item list.
            underlinedIndex = -1;
            foreach (WizardPageInfo info in steps)
            {
                Items.Add(info);
            }
            // Runs before EndUpdate so the control may widen to fit the new items.
            BestFit();
            EndUpdate();
        }

        protected Rectangle GetBackroundRect()
        {
            System.Drawing.Rectangle itemRect = System.Drawing.Rectangle.Empty;
            if (Items.Count > 0)
                itemRect = GetItemRectangle(Items.Count - 1);
            // Covers the area from the last item's bottom to the control's bottom; with no items
            // the empty rectangle's bottom is 0, so the whole height is covered. Example: last
            // item bottom 100 in a 300 high control gives a band at Y 100, height 200.
            return new System.Drawing.Rectangle(0, itemRect.Bottom, Width, Height - itemRect.Bottom);
        }

        protected virtual void PaintBackground(System.Drawing.Graphics g, Rectangle bounds)
        {
            using (SolidBrush b = new SolidBrush(BackColor))
            {
                g.FillRectangle(b, bounds);
            }
        }

        #region Overriden methods

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            // Index -1 or one past the end is left to the base drawing.
            if (e.Index == -1 || e.Index >= Items.Count)
            {
                base.OnDrawItem(e);
                return;
            }

            bool isEnabled = IsItemEnabled(e.Index);
            System.Drawing.Color textColor = this.textColor;

            // True for a selected item, or with MoveSelection the hovered one, while selected
            // backgrounds are on. Such an item keeps the selection fill and colour, and a disabled
            // colour never replaces it.
            bool doNotUsePaintMethods = false;
            if (drawSelectedBackground)
            {
                doNotUsePaintMethods = (e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected;
                // With MoveSelection the hovered item also gets the selected fill.
                if (doNotUsePaintMethods || (moveSelection && underlinedIndex == e.Index))
                {
                    doNotUsePaintMethods = true;
                    using (SolidBrush b = new SolidBrush(SelectedItemBackgroundColor))
                    {
                        e.Graphics.FillRectangle(b, e.Bounds);
                    }
                    textColor = SelectedTextColor;
                }
            }
            if (!doNotUsePaintMethods)
            {
                using (SolidBrush b = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(b, e.Bounds);
                }
                if (!isEnabled)
                    textColor = DisabledTextColor;
            }
            // Only an enabled item under the pointer gets an underlined font, and only when
            // UnderlineCandidate is on.
            System.Drawing.Font font = (!isEnabled || !underlineCandidate || underlinedIndex != e.Index) ? e.Font : new System.Drawing.Font(e.Font, FontStyle.Underline);
            var cache = new GraphicsCache(e.Graphics);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = System.Drawing.StringAlignment.Center;
            // Text is indented a fixed 8 pixels, which BestFit adds to the measured width, and
            // centred vertically in the row.
            Rectangle textRect = new Rectangle(8, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            using (SolidBrush b = new SolidBrush(textColor))
            {
                cache.DrawString(Items[e.Index].ToString(), font, b, textRect, sf);
            }
            cache.Dispose();
            sf.Dispose();
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Fills the strip below the items before the base paints, since item drawing covers
            // only the item rows.
            if (m.Msg == (int)Native.WindowsMessages.Paint)
            {
                System.Drawing.Rectangle backgroundBounds = GetBackroundRect();
                System.Drawing.Graphics g = Graphics.FromHwnd(m.HWnd);
                PaintBackground(g, backgroundBounds);
                g.Dispose();
            }
            else if (m.Msg == (int)Native.WindowsMessages.EraseBackground)
            {
                // Returning 0 without calling the base skips the default erase; items fill their
                // own bounds and paint fills the rest.
                m.Result = new IntPtr(0);
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int itemIndex = IndexFromPointCustom(e.X, e.Y);

            // A press is forgotten once the pointer moves off its item, so releasing it back over
            // that item does not click.
            if (lastDown > -1 && itemIndex != lastDown)
                lastDown = -1;

            UpdateSelection(itemIndex);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);

            lastDown = -1;

            // The control is refreshed only when an item was marked as hovered, so leaving an idle
            // list does not repaint it.
            if (underlinedIndex != -1)
            {
                underlinedIndex = -1;
                this.Refresh();
            }
            else
                underlinedIndex = -1;
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                int itemIndex = IndexFromPointCustom(e.X, e.Y);

                // Fires only when the release lands on the item pressed and that step allows
                // navigation.
                if ((itemIndex >= 0) && (itemIndex == lastDown) &&
                    IsItemEnabled(itemIndex))
                    OnItemClicked(itemIndex);

                lastDown = -1;
            }
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                lastDown = IndexFromPointCustom(e.X, e.Y);
                // Points outside any item leave no pending press.
                if (lastDown < 0 || lastDown >= Items.Count)
                    lastDown = -1;
            }
        }

        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Enter raises ItemClick for the selected item only when it is enabled, as a click does.
            if (e.KeyChar == '\r' && SelectedIndex >= 0 && IsItemEnabled(SelectedIndex))
                OnItemClicked(SelectedIndex);
        }
        #endregion

        #region Events
        public event ItemClickedHandler ItemClick;

        protected virtual void OnItemClicked(int itemIndex)
        {
            if (ItemClick != null)
                ItemClick(this, itemIndex);
        }
        #endregion

        protected virtual int IndexFromPointCustom(int x, int y)
        {
            // IndexFromPoint's hit is kept only if the point lies inside that row's band from res
            // times ItemHeight. Example: ItemHeight 20 and res 2 accept Y from 40 up to 59,
            // otherwise -1.
            int res = IndexFromPoint(x, y);
            if (res >= 0)
            {
                using (System.Drawing.Graphics gr = this.CreateGraphics())
                {
                    gr.MeasureString(Items[res].ToString(), this.Font);
                    Rectangle rect = new Rectangle(0, res * ItemHeight, Width, ItemHeight);
                    if (!rect.Contains(x, y))
                        return -1;
                }
            }
            return res;
        }

        private void BestFit()
        {
            if (Items.Count == 0)
                return;

            float maxWidth = 0;
            using (System.Drawing.Graphics gr = this.CreateGraphics())
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    SizeF size = gr.MeasureString(Items[i].ToString(), this.Font);
                    if (size.Width > maxWidth)
                        maxWidth = size.Width;
                }
            }
            // Example: widest text 97.3 pixels gives ceiling 98 plus 8, so 106. The control only
            // ever grows here, never shrinks.
            int width = Convert.ToInt32(Math.Ceiling(maxWidth)) + 8; // 8 - as on Text LeftOffset
            if (width > ClientSize.Width)
            {
                ClientSize = new System.Drawing.Size(width, ClientSize.Height);
                Refresh();
            }
        }

        /// <summary>
        /// Repaints a single item at once by calling OnDrawItem with a synthesized event, marking
        /// it Selected when it is the selected index.
        /// </summary>
        private void ReDraw(int itemIndex)
        {
            using (System.Drawing.Graphics gr = this.CreateGraphics())
            {
                System.Windows.Forms.DrawItemState state =
                    (SelectedIndex == itemIndex) ?
                    System.Windows.Forms.DrawItemState.Selected :
                    System.Windows.Forms.DrawItemState.None;
                System.Windows.Forms.DrawItemEventArgs e =
                    new System.Windows.Forms.DrawItemEventArgs(gr, Font, GetItemRectangle(itemIndex), itemIndex, state);
                OnDrawItem(e);
            }
        }

        private void UpdateSelection(int itemIndex)
        {
            if (itemIndex >= 0)
            {
                // The current cursor is saved only once; oldCursor being non-null means the hand
                // is shown.
                if (useHandCursor && oldCursor == null && IsItemEnabled(itemIndex))
                {
                    oldCursor = Cursor;
                    Cursor = System.Windows.Forms.Cursors.Hand;
                }

                // When the hovered item changes, the previous one is redrawn first to clear its
                // hover look, then the new one.
                if (underlinedIndex != itemIndex)
                {
                    int oldIndex = underlinedIndex;
                    underlinedIndex = itemIndex;
                    if (oldIndex >= 0)
                        ReDraw(oldIndex);

                    ReDraw(underlinedIndex);
                }
            }
            else
            {
                if (useHandCursor && oldCursor != null)
                {
                    Cursor = oldCursor;
                    oldCursor = null;
                }
                if (underlinedIndex != -1)
                {
                    int oldIndex = underlinedIndex;
                    underlinedIndex = -1;
                    ReDraw(oldIndex);
                }
            }
        }

        private bool IsItemEnabled(int index)
        {
            return ((WizardPageInfo)Items[index]).AllowNavigation;
        }

        #region Fields

        private bool drawSelectedBackground = false;
        private bool underlineCandidate = false;
        private bool moveSelection = false;
        private System.Drawing.Color textColor = System.Drawing.Color.Black;
        private System.Drawing.Color selectedItemBackColor = System.Drawing.Color.Black;
        private System.Drawing.Color selectedTextColor = System.Drawing.Color.White;
        /// <summary>
        /// Disabled steps default to the system control colour.
        /// </summary>
        private System.Drawing.Color disabledTextColor = System.Drawing.SystemColors.Control;
        private System.Windows.Forms.Cursor oldCursor = null;
        private bool useHandCursor = true;

        /// <summary>
        /// Index of the item under the last left-button press, or -1 when no press is pending.
        /// </summary>
        private int lastDown = -1;
        /// <summary>
        /// Index of the hovered item, or -1; read by OnDrawItem for the underline and the hover
        /// fill.
        /// </summary>
        private int underlinedIndex = -1;
        #endregion
    }
}
