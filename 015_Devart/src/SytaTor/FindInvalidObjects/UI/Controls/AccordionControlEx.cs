/*
 * Shows a list of databases as a flat accordion: one group with a hidden header holds one item per
 * database, and each item is tagged with its ConnectionDatabase and carries a remove context
 * button. Removal by that button or by the Delete key goes through RemoveElement, which unchecks
 * the database, drops the item and moves keyboard selection to the first remaining item. Keyboard
 * handling is narrowed: Left is ignored, and Up is ignored while the first item is selected. When
 * the shell runs in Visual Studio, the control reports its form as created and its handle as
 * ready, without a host form. A custom view info overrides the left content margin of header
 * skins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors.ViewInfo;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;

namespace SytaTor.FindInvalidObjects.UI.Controls
{
    partial class AccordionControlEx : AccordionControl, IFormSubstitute
    {
        /// <summary>
        /// The single container that all database items go into; AddDatabase creates it on the
        /// first add, and it is null until then.
        /// </summary>
        AccordionControlElement groupElement;
        bool isVisualStudio;

        public AccordionControlEx()
        {
            this.ScrollBarMode = ScrollBarMode.Default;
            this.ShowGroupExpandButtons = false;

            if (ServiceManager.Images != null)
            {
                this.Images = ServiceManager.Images.ImageList;
            }

            // Read once at construction; while it is set, FormIsCreated and FormIsHandleCreated
            // both return true without looking for a form.
            isVisualStudio = ServiceManager.Shell != null && ServiceManager.Shell.IdeType == IdeType.VisualStudio;
            this.ToolTipController = new DevExpress.Utils.ToolTipController();
            this.ToolTipController.GetActiveObjectInfo += this.ToolTipController_GetActiveObjectInfo;

            this.KeyDown += this.HandleKeyDown;
            this.GotFocus += this.HandleGotFocus;
        }

        public void AddDatabase(ConnectionDatabase database)
        {
            // The group is built only when the control has no elements at all, so the first call
            // creates it and later calls reuse it.
            if (this.Elements.Count == 0)
            {
                groupElement = new AccordionControlElement();
                groupElement.Text = "group";
                groupElement.HeaderVisible = false;
                this.Elements.Add(groupElement);
            }

            var element = new AccordionControlElement();

            element.Style = ElementStyle.Item;
            element.ImageIndex = ServiceManager.Images.GetImageIndex((int)SearchImage.Object, SkinColors.PageContrast);
            element.Text = database.DatabaseName;
            // The name is set so that RemoveDatabase can find the item by database name through
            // the Elements indexer.
            element.Name = database.DatabaseName;
            element.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            element.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            element.Appearance.Normal.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            element.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            element.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            element.Appearance.Pressed.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            element.Appearance.Pressed.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;

            // The item's Tag points back to its database; RemoveElement reads it to clear Checked.
            element.Tag = database;

            var button = new AccordionContextButton();
            button.ImageOptions.Image = ServiceManager.Images.GetImage((int)VsImages.StatusInvalid, SkinColors.PageContrast);
            button.Click += this.RemoveButton_Click;
            // The button's Tag holds its own item, so RemoveButton_Click knows which item to
            // remove without a lookup.
            button.Tag = element;
            button.Visibility = DevExpress.Utils.ContextItemVisibility.Auto;
            element.ContextButtons.Add(button);

            groupElement.Elements.Add(element);
        }

        public void RemoveDatabase(string databaseName)
        {
            if (groupElement != null)
            {
                // Unlike RemoveElement, this path leaves the database's Checked flag and the
                // keyboard selection as they are.
                groupElement.Elements.Remove(groupElement.Elements[databaseName]);
            }
        }

        public bool FormIsCreated
        {
            // Outside Visual Studio, this holds only once the control sits on a form that FindForm
            // can reach.
            get { return isVisualStudio || this.FindForm() != null; }
        }

        public bool FormIsHandleCreated
        {
            get
            {
                if (isVisualStudio) { return true; }

                Form form = this.FindForm();
                return form != null && form.IsHandleCreated;
            }
        }

        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new AccordionControlViewInfoEx(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Returning early keeps the key from the base handling.
            if (e.KeyCode == Keys.Left)
            {
                return;
            }
            else if (e.KeyCode == Keys.Up && this.groupElement != null && this.GetFirstElement() == this.KeyNavHelper.SelectedElement)
            {
                // Up is dropped only while the first item is selected, so the selection stays on
                // that item.
                return;
            }

            base.OnKeyDown(e);
        }

        private AccordionControlElement GetFirstElement()
        {
            // Null comes back when there is no group yet or it is empty; callers assign it to
            // SelectedElement, which clears the selection.
            if (this.groupElement == null || this.groupElement.Elements.Count <= 0)
            {
                return null;
            }

            return this.groupElement.Elements[0];
        }

        private void RemoveElement(AccordionControlElement element)
        {
            if (element == null)
            {
                return;
            }

            (element.Tag as ConnectionDatabase).Checked = false;
            // Layout is suspended around the removal and reselection so the control lays out once,
            // with ResumeLayout(true) performing the pending layout.
            this.SuspendLayout();
            this.groupElement.Elements.Remove(element);
            // The selection moves to the first remaining item, or to null when none is left; for
            // example, removing the second of three items selects the first.
            this.KeyNavHelper.SelectedElement = this.GetFirstElement();
            this.ResumeLayout(true);
        }

        private void HandleGotFocus(object sender, EventArgs e)
        {
            // A selection is set only when none exists, so refocusing keeps the earlier choice;
            // Invalidate repaints so the new highlight shows.
            if (this.KeyNavHelper.SelectedElement == null)
            {
                this.KeyNavHelper.SelectedElement = this.GetFirstElement();
                this.Invalidate();
            }
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes whichever item is selected, through the same path as the remove
            // button.
            if (e.KeyCode == Keys.Delete && this.KeyNavHelper.SelectedElement != null)
            {
                this.RemoveElement(this.KeyNavHelper.SelectedElement);
            }
        }

        private void RemoveButton_Click(object sender, ContextItemClickEventArgs e)
        {
            var element = e.Item.Tag as AccordionControlElement;
            this.RemoveElement(element);
        }
    }

    class AccordionControlViewInfoEx : AccordionControlViewInfo
    {
        public AccordionControlViewInfoEx(AccordionControl control) : base(control)
        {
        }

        protected override DevExpress.Skins.SkinElement GetHeaderSkinElement(ElementStyle style, bool expanded)
        {
            var element = base.GetHeaderSkinElement(style, expanded);
            // The left content margin of the skin element returned by the base is overwritten with
            // WinUtils.Scale(10) before that element is returned.
            element.ContentMargins.Left = WinUtils.Scale(10);
            return element;
        }
    }
}
