/*
 * Shows the databases checked in a DatabasesViewModel as accordion elements under a header button
 * edit, and opens a beak flyout holding a SelectDatabasesPopupControl for changing that choice.
 * SetViewModel binds the header text to the model's DatabasesText and listens to
 * ConnectionDatabases.ListChanged, so the accordion follows the list: checked items are added,
 * unchecked items removed, and a reset clears every element. The ellipsis button or the Return key
 * opens the flyout, with its beak pointing at the header's vertical middle. The visual style is
 * applied at construction and again on each StyleChanged event, and Dispose drops both the style
 * subscription and the list handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.UI;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;
using SytaTor.FindInvalidObjects.UI.Controls;
using Padding = System.Windows.Forms.Padding;

namespace Devart.SytaTor.FindInvalidObjects.View
{
    /// <summary>
    /// Panel showing the databases checked for the search as accordion elements, with a flyout beak
    /// form (the SelectDatabasesPopupControl list) for changing that choice.
    /// </summary>
    internal class DatabasesView : ScalableControl
    {
        /// <summary>
        /// Set only by the first SetViewModel call; later calls only refresh the popup's data
        /// source.
        /// </summary>
        private DatabasesViewModel viewModel;
        /// <summary>
        /// Handle returned by DoWhenServiceCreated; released in Dispose.
        /// </summary>
        private IDisposable visualStyleSubscription;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainPanel;
        private FlyoutPanelEx flyoutPanel;
        private DevExpress.Utils.FlyoutPanelControl flyoutPanelControl;
        private AccordionControlEx selectDatabasesAccordionControl;
        private SelectDatabasesPopupControl selectedDatabases;
        private DevExpress.XtraEditors.ButtonEdit btnShowBeakForm;

        public DatabasesView()
        {
            InitializeComponent();
            InitializeLocalization();
            visualStyleSubscription = Devart.Shell.
                ServiceManager.DoWhenServiceCreated<IVisualStyleService>(SubscribeVisualStyle, UnsubscribeVisualStyle);
            // Applies the style right away when the service already exists, so the initial look
            // does not wait for a StyleChanged event.
            if (Devart.Shell.ServiceManager.VisualStyle != null) {
                ApplyVisualStyle(Devart.Shell.ServiceManager.VisualStyle);
            }
        }

        public void SetViewModel(DatabasesViewModel model)
        {
            selectedDatabases.SetDataSource(model);
            // The binding and the ListChanged handler are attached once, so a second call with
            // another model keeps the first model's binding and handler.
            if (viewModel != null)
            {
                return;
            }

            viewModel = model;
            viewModel.View = this;
            btnShowBeakForm.DataBindings.Add("Text", model, "DatabasesText");
            viewModel.ConnectionDatabases.ListChanged += OnDatabasesListChanged;
        }

        public void OnWaitStart()
        {
            selectedDatabases.DisableActions();
        }

        public void OnWaitFinish()
        {
            selectedDatabases.EnableActions();
        }

        public void ShowBeakForm()
        {
            // The flyout's beak is raised by half this offset and the panel is made shorter by the
            // whole offset. If Scale returns 16, a header middle at y=40 in the parent gives a hot
            // position of 32, and a parent 400 high gives a 384-high flyout.
            int offset = Devart.Shell.Common.Utils.WinUtils.Scale(16);
            // Right edge of the parent at half the grandparent's height, converted through the
            // grandparent because Parent.Right is in its coordinates.
            Point rightPoint = base.
                Parent.Parent.PointToScreen(new Point(base.Parent.Right, base.Parent.Parent.Height / 2));
            Point screenPoint = btnShowBeakForm.PointToScreen(
            Point.Empty);
            flyoutPanel.SetHotPosition(base.Parent.PointToClient(new Point(0, screenPoint.Y + btnShowBeakForm.Height / 2)).Y - offset / 2);
            flyoutPanel.Height = base.
                Parent.Height - offset;
            flyoutPanel.ShowBeakForm(rightPoint);
            selectedDatabases.FocusFilter();
        }

        /// <summary>
        /// Same placement as ShowBeakForm but reloads the popup's data first and applies no offset;
        /// Bottom minus Top equals the grandparent's height.
        /// </summary>
        private void ReloadAndShowBeakForm()
        {
            selectedDatabases.SetDataSource(viewModel);
            Point rightPoint = base.Parent.Parent.
                PointToScreen(new Point(base.Parent.Right, (base.Parent.Parent.Bottom - base.Parent.Parent.Top) / 2));
            Point screenPoint = btnShowBeakForm.
                PointToScreen(Point.Empty);
            flyoutPanel.SetHotPosition(base.Parent.
                PointToClient(new Point(0, screenPoint.Y + btnShowBeakForm.Height / 2)).Y);
            flyoutPanel.Height = base.Parent.Height;
            flyoutPanel.ShowBeakForm(rightPoint);
            selectedDatabases.FocusFilter();
        }

        private void AddDatabaseElement(ConnectionDatabase database)
        {
            // Suspending layout around the change makes the accordion lay out once per add or
            // remove.
            selectDatabasesAccordionControl.SuspendLayout();
            selectDatabasesAccordionControl.AddDatabase(database);
            selectDatabasesAccordionControl.ResumeLayout(performLayout: true);
        }

        private void RemoveDatabaseElement(ConnectionDatabase database)
        {
            selectDatabasesAccordionControl.SuspendLayout();
            selectDatabasesAccordionControl.RemoveDatabase(database.DatabaseName);
            selectDatabasesAccordionControl.ResumeLayout(performLayout: true);
        }

        /// <summary>
        /// ItemChanged adds or removes by the item's Checked flag, with removal matched by
        /// DatabaseName. ItemAdded adds only checked items, and Reset clears everything. Other
        /// change types leave the accordion as it is.
        /// </summary>
        private void OnDatabasesListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                ConnectionDatabase database = viewModel.ConnectionDatabases[e.NewIndex];
                if (database.Checked)
                {
                    AddDatabaseElement(database);
                }
                else
                {
                    RemoveDatabaseElement(database);
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                ConnectionDatabase addedDatabase = viewModel.ConnectionDatabases[e.NewIndex];
                if (addedDatabase.Checked)
                {
                    AddDatabaseElement(addedDatabase);
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                ClearDatabaseElements();
            }

            // Re-evaluated after every event, so the ellipsis button stays disabled while the list
            // is empty.
            btnShowBeakForm.Properties.Buttons[0].Enabled = viewModel.ConnectionDatabases.Count > 0;
        }

        private void ClearDatabaseElements()
        {
            selectDatabasesAccordionControl.SuspendLayout();
            selectDatabasesAccordionControl.Elements.Clear();
            selectDatabasesAccordionControl.Refresh();
            selectDatabasesAccordionControl.ResumeLayout(true);
        }

        private void OnCustomDrawButton(object
            sender, CustomDrawButtonEventArgs e)
        {
            // Draws the focus rectangle only while the editor is focused and its button is
            // enabled.
            e.Info.DrawFocusRectangle = btnShowBeakForm.Focused && e.Button.Enabled;
        }

        private void OnButtonClick(object
            sender, EventArgs e)
        {
            ShowBeakForm();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return reloads the popup's data before opening it, while a button click opens it
            // without reloading.
            if (e.KeyData == Keys.Return)
            {
                ReloadAndShowBeakForm();
            }
        }

        private void OnStyleChanged(object sender, EventArgs e)
        {
            ApplyVisualStyle((IVisualStyleService)sender);
        }

        private void ApplyVisualStyle(IVisualStyleService visualStyle)
        {
            // The tooltip, glyph kind and image are reset here so they follow every style change
            // along with the beak colour.
            btnShowBeakForm.Properties.Buttons[0].ToolTip = FindInvalidObjectsSR.DatabasesView_btnShowBeakFormToolTip;
            btnShowBeakForm.Properties.Buttons[0].Kind = ButtonPredefines.Glyph;
            btnShowBeakForm.Properties.Buttons[0].ImageOptions.ImageList = Devart.Shell.ServiceManager.Images.ImageList;
            btnShowBeakForm.Properties.Buttons[0].ImageOptions.ImageIndex = Devart.Shell.ServiceManager.Images.GetImageIndex(4301);
            flyoutPanel.OptionsBeakPanel.BackColor = visualStyle.GetColor(SkinColors.ControlBackground);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                Devart.SytaTor.ObjectExtensions.TryDispose(visualStyleSubscription);
                // Detaching the handler stops the model's list from keeping a reference to this
                // view.
                if (viewModel != null)
                {
                    viewModel.ConnectionDatabases.ListChanged -= OnDatabasesListChanged;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-row table with the header row sized to its content and the accordion
        /// filling the rest. The flyout is added to this control outside the table and is owned by
        /// the header button.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            EditorButtonImageOptions imageOptions = new EditorButtonImageOptions();
            mainPanel = new TableLayoutPanel();
            btnShowBeakForm = new ButtonEdit();
            selectDatabasesAccordionControl = new AccordionControlEx();
            flyoutPanel = new FlyoutPanelEx();
            flyoutPanelControl = new DevExpress.Utils.FlyoutPanelControl();
            selectedDatabases = new SelectDatabasesPopupControl();
            mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)btnShowBeakForm).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnShowBeakForm.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)selectDatabasesAccordionControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel).BeginInit();
            flyoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanelControl).BeginInit();
            flyoutPanelControl.SuspendLayout();
            SuspendLayout();
            mainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mainPanel.ColumnCount = 2;
            mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            mainPanel.ColumnStyles.Add(new ColumnStyle());
            mainPanel.Controls.Add(btnShowBeakForm, 0, 0);
            mainPanel.Controls.Add(selectDatabasesAccordionControl, 0, 1);
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.Location = new System.Drawing.Point(0, 0);
            mainPanel.Margin = new Padding(0);
            mainPanel.Name = "mainPanel";
            mainPanel.RowCount = 2;
            mainPanel.RowStyles.Add(new RowStyle());
            mainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            mainPanel.Size = new System.Drawing.Size(531, 437);
            mainPanel.TabIndex = 0;
            btnShowBeakForm.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            btnShowBeakForm.Text = "<b>Databases</b>";
            btnShowBeakForm.Location = new System.Drawing.Point(8, 8);
            btnShowBeakForm.Margin = new Padding(8, 8, 8, 4);
            btnShowBeakForm.Name = "btnShowBeakForm";
            btnShowBeakForm.Properties.AllowFocused = false;
            btnShowBeakForm.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            btnShowBeakForm.Properties.Appearance.BackColor = Color.Transparent;
            btnShowBeakForm.Properties.Appearance.Options.UseBackColor = true;
            btnShowBeakForm.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            btnShowBeakForm.Properties.Buttons.AddRange(new EditorButton[1]
            {
                new EditorButton(ButtonPredefines.Ellipsis, "", -1, false, true, false, imageOptions)
            });
            btnShowBeakForm.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            btnShowBeakForm.Properties.CustomDrawButton += OnCustomDrawButton;
            btnShowBeakForm.Size = new System.Drawing.Size(515, 18);
            btnShowBeakForm.TabIndex = 0;
            btnShowBeakForm.ButtonClick += OnButtonClick;
            btnShowBeakForm.KeyDown += OnKeyDown;
            selectDatabasesAccordionControl.Dock = DockStyle.Fill;
            selectDatabasesAccordionControl.ItemHeight = 23;
            selectDatabasesAccordionControl.Location = new System.Drawing.Point(0, 30);
            selectDatabasesAccordionControl.Margin = new Padding(0);
            selectDatabasesAccordionControl.Name = "selectDatabasesAccordionControl";
            selectDatabasesAccordionControl.ScrollBarMode = ScrollBarMode.Default;
            selectDatabasesAccordionControl.ShowGroupExpandButtons = false;
            selectDatabasesAccordionControl.Size = new System.Drawing.Size(531, 407);
            selectDatabasesAccordionControl.TabIndex = 1;
            flyoutPanel.SetHotPosition(0);
            flyoutPanel.Controls.Add(flyoutPanelControl);
            flyoutPanel.Location = new System.Drawing.Point(304, 30);
            flyoutPanel.Margin = new Padding(4);
            flyoutPanel.Name = "flyoutPanel";
            flyoutPanel.OwnerControl = btnShowBeakForm;
            flyoutPanel.Size = new System.Drawing.Size(200, 250);
            flyoutPanel.TabIndex = 1;
            flyoutPanel.TabStop = false;
            flyoutPanelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            flyoutPanelControl.Controls.Add(selectedDatabases);
            flyoutPanelControl.Dock = DockStyle.Fill;
            flyoutPanelControl.FlyoutPanel = flyoutPanel;
            flyoutPanelControl.Location = new System.Drawing.Point(0, 0);
            flyoutPanelControl.Margin = new Padding(0);
            flyoutPanelControl.Name = "flyoutPanelControl";
            flyoutPanelControl.Size = new System.Drawing.Size(200, 250);
            flyoutPanelControl.TabIndex = 0;
            selectedDatabases.Dock = DockStyle.Fill;
            selectedDatabases.Location = new System.Drawing.Point(0, 0);
            selectedDatabases.Margin = new Padding(0);
            selectedDatabases.Name = "selectedDatabases";
            selectedDatabases.Size = new System.Drawing.Size(200, 250);
            selectedDatabases.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(flyoutPanel);
            base.Controls.Add(mainPanel);
            base.Margin = new Padding(0);
            base.Name = "DatabasesView";
            base.Size = new System.Drawing.Size(531, 437);
            mainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)btnShowBeakForm.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnShowBeakForm).EndInit();
            ((System.ComponentModel.ISupportInitialize)selectDatabasesAccordionControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel).EndInit();
            flyoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)flyoutPanelControl).EndInit();
            flyoutPanelControl.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the designer's header text with the localized resource, so it must run after
        /// InitializeComponent.
        /// </summary>
        private void InitializeLocalization()
        {
            btnShowBeakForm.Text = FindInvalidObjectsRes.DatabasesView_btnShowBeakForm_Text;
        }

        /// <summary>
        /// Runs when the visual style service is created, and UnsubscribeVisualStyle undoes it
        /// through the same subscription handle.
        /// </summary>
        private void SubscribeVisualStyle(IVisualStyleService visualStyle)
        {
            visualStyle.StyleChanged += OnStyleChanged;
        }

        private void UnsubscribeVisualStyle(IVisualStyleService visualStyle)
        {
            visualStyle.StyleChanged -= OnStyleChanged;
        }
    }
}
