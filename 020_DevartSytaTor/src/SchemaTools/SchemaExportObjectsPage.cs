/*
 * Wizard page where the user picks structure and/or data export and chooses objects in a hierarchy
 * tree. LoadStateInternal takes the hierarchy from the wizard, builds the tree, disables the
 * wizard buttons and subscribes to refresh events. When a refresh completes, OnHierarchyRefreshed
 * applies the preselected objects or checks every node, and UpdateButtons enables the buttons
 * again. The tree's Lock/Unlock events keep the three-state "all objects" box in step with the
 * selection. SaveState writes the export flags and a copy of the selection back to the wizard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportObjectsPage : Devart.Shell.Wizards.WizardPage
	{
		private DevExpress.XtraEditors.LabelControl lbChoose;

		private DevExpress.XtraEditors.CheckEdit chkStructure;

		private DevExpress.XtraEditors.CheckEdit chkData;

		private DevExpress.XtraEditors.CheckEdit chkAllObjects;

		protected ObjectSelectHierarchyControl objectSelectControl;

		private System.Windows.Forms.Panel pnWarning;

		private System.Windows.Forms.PictureBox pbWarning;

		protected DevExpress.XtraEditors.LabelControl lbWarning;

		private SchemaExportWizard _wizard;

		/// <summary>
		/// The page owns this hierarchy: its handlers are removed and it is disposed whenever it is
		/// replaced or the page is disposed.
		/// </summary>
		private Devart.SytaTor.IDataConnectionHierarchy _structureHierarchy;

		/// <summary>
		/// True between the tree's Lock and Unlock events. It keeps the buttons disabled and stops
		/// chkAllObjects_CheckedChanged from reacting while Unlock_Event sets the check state.
		/// </summary>
		private bool _locked;

		private bool _hierarchyRefreshing;

		/// <summary>
		/// Set once the preselection or check-all has been applied after a load, so later refreshes
		/// do not apply it again.
		/// </summary>
		private bool _selectedObjectsSet;

		private bool _initialized;

		/// <summary>
		/// Makes the Data schema type clear and re-read the hierarchy only once per load.
		/// </summary>
		private bool _objectsInvalidated;

		/// <summary>
		/// Kept in fields so that the same delegate instances can be unsubscribed later.
		/// </summary>
		private EventHandler _refreshedHandler;

		private EventHandler<Devart.Shell.NodeEventArgs> _refreshStartedHandler;

		private EventHandler<Devart.Shell.HierarchyAsyncErrorEventArgs> _asyncErrorHandler;

		public SchemaExportObjectsPage(Devart.Shell.IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			InitializeLanguage();
			_wizard = (SchemaExportWizard)wizard;
			_refreshStartedHandler = Hierarchy_RefreshStarted;
			_refreshedHandler = Hierarchy_Refreshed;
			_asyncErrorHandler = Hierarchy_StartAsyncError;
			pbWarning.Image = Devart.Shell.ServiceManager.Images.GetImage(22);
		}

		protected override void Dispose(bool disposing)
		{
			StopRefresh(false);
			if (this._structureHierarchy != null)
			{
                _structureHierarchy.RefreshStarted -= _refreshStartedHandler;
                _structureHierarchy.Refreshed -= _refreshedHandler;
                _structureHierarchy.AsyncError -= _asyncErrorHandler;
				Devart.SytaTor.ObjectExtensions.TryDispose(_structureHierarchy);
				this._structureHierarchy = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Buttons are disabled while this is true: the tree is locked, a refresh callback is
		/// running, or the hierarchy is still refreshing.
		/// </summary>
		private bool Updating
		{
			get
			{
				return _locked || _hierarchyRefreshing || (_structureHierarchy != null && _structureHierarchy.IsRefreshing);
			}
		}

		public override void SaveState()
		{
			base.SaveState();
			this._wizard.ExportStructure = chkStructure.Checked;
			this._wizard.ExportData = chkData.Checked;
			// A partial selection shows as Indeterminate, so it does not count as ExportAll.
			this._wizard.ExportAll = chkAllObjects.CheckState == CheckState.Checked;
			// Stops a running refresh with rollback before the tree's selection is read below.
			if (_structureHierarchy != null && _structureHierarchy.IsRefreshing)
			{
				StopRefresh(true);
			}
			if (Wizard.IsPropertySupported("SelectedObjects"))
			{
				System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> selectedObjects = (System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>>)Wizard.GetProperty("SelectedObjects");
				// Writes the tree's selection back when the shared dictionary is empty or the
				// selection has already been applied to the tree, so pending preselected objects
				// are kept. Each list is copied so later tree changes do not alter the saved selection.
				if (selectedObjects.Count == 0 || _selectedObjectsSet)
				{
					System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> selection = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>>();
					foreach (string key in objectSelectControl.SelectedObjects.Keys)
					{
						selection[key] = new System.Collections.Generic.List<string>(objectSelectControl.SelectedObjects[key]);
					}
                    Wizard.SetProperty("SelectedObjects", selection);
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lbChoose.Text = (string)Wizard.GetProperty("WizardPropertyChooseContentText");
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			// Returning to an already built page without reload keeps the tree and only updates
			// the buttons.
			if (!reload && _initialized)
			{
				UpdateButtons();
				return;
			}
			this.chkStructure.Checked = this._wizard.ExportStructure;
			this.chkData.Checked = this._wizard.ExportData;
			// Resetting these flags lets the next Refreshed event apply the preselection again.
			_selectedObjectsSet = false;
			_objectsInvalidated = false;
			try
			{
				if (this._structureHierarchy != null)
				{
                    _structureHierarchy.RefreshStarted -= _refreshStartedHandler;
                    _structureHierarchy.Refreshed -= _refreshedHandler;
                    _structureHierarchy.AsyncError -= _asyncErrorHandler;
					Devart.SytaTor.ObjectExtensions.TryDispose(_structureHierarchy);
					this._structureHierarchy = null;
				}
				this._structureHierarchy = (Devart.SytaTor.IDataConnectionHierarchy)Wizard.GetProperty("StructureHierarchy");
                // Buttons stay disabled until a Refreshed event calls UpdateButtons.
                _wizard.SetButtonsState(Devart.Shell.WizardButtons.All, false);
				objectSelectControl.InitializeTree(_structureHierarchy);
				_initialized = true;
				objectSelectControl.DatabaseName = this._wizard.DatabaseName;
                _structureHierarchy.RefreshStarted += _refreshStartedHandler;
                _structureHierarchy.Refreshed += _refreshedHandler;
                _structureHierarchy.AsyncError += _asyncErrorHandler;
			}
			catch (System.Exception exception)
			{
				// The buttons were disabled above. Without this line a failed load would leave the
				// wizard with no usable buttons.
				NextTimeReload();
				Devart.Shell.ServiceManager.HandleException(this, exception);
				_wizard.SetButtonsState(Devart.Shell.WizardButtons.All, !Updating);
			}
		}

		protected virtual void OnHierarchyRefreshed()
		{
			// Ignores a nested call while one is already running. The finally block clears the
			// flag even if a call throws.
			if (_hierarchyRefreshing)
			{
				return;
			}
			_hierarchyRefreshing = true;
			try
			{
				if (!_selectedObjectsSet)
				{
					// For the Data schema type, the first refresh after a load clears the tree and
					// the hierarchy and starts a new refresh. It returns early without updating
					// the buttons. The next Refreshed event skips this branch because
					// _objectsInvalidated is now set.
					if (!_objectsInvalidated && this._wizard.ConnectionSupport.SchemaType == Devart.SytaTor.SchemaType.Data)
					{
						_objectsInvalidated = true;
						objectSelectControl.ClearObjects();
						objectSelectControl.SelectFirstNode();
                        _structureHierarchy.ClearHierarchy();
                        _structureHierarchy.StartRefresh(null);
						return;
					}
					System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> preselectedObjects = (System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>>)Wizard.GetProperty("SelectedObjects");
					// Preselected objects are applied only while this page is current. The
					// dictionary is then cleared, so they are applied once. Otherwise ExportAll
					// checks every node.
					if (base.Wizard.CurrentPage == this && preselectedObjects.Count > 0)
					{
						objectSelectControl.CheckNodes(preselectedObjects);
						preselectedObjects.Clear();
					}
					else if (this._wizard.ExportAll)
					{
						objectSelectControl.CheckAllNodes();
					}
					// Set on every path through this branch, including when nothing was checked,
					// so the selection is not applied again.
					_selectedObjectsSet = true;
				}
			}
			finally
			{
				_hierarchyRefreshing = false;
			}
			UpdateButtons();
		}

		protected override void UpdateButtons()
		{
            // Enabled only after the tree has been initialized and while nothing is updating.
            _wizard.SetButtonsState(Devart.Shell.WizardButtons.All, !Updating && _initialized);
		}

		/// <summary>
		/// Acts only when visibility actually changes, so repeated calls never shift the layout
		/// twice. Example: showing with a non-Russian culture shrinks the tree by 22+8=30 and moves
		/// chkAllObjects up by 30. The panel is then placed 8 below the checkbox with a height of
		/// 22. Hiding negates both values, which reverses the shift.
		/// </summary>
		protected void ShowWarning(bool show)
		{
			if (pnWarning.Visible != show)
			{
				int verticalSpace = 8;
				int warningHeight = 22;
				if (string.Compare(Devart.Shell.ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					warningHeight = 30;
				}
				if (!show)
				{
					warningHeight *= -1;
					verticalSpace *= -1;
				}
                objectSelectControl.Height -= warningHeight + verticalSpace;
                chkAllObjects.Top -= warningHeight + verticalSpace;
				pnWarning.Top = chkAllObjects.Bottom + verticalSpace;
				pnWarning.Height = warningHeight;
				pnWarning.Visible = show;
			}
		}

		private void OnHierarchyRefreshStarted()
		{
			UpdateButtons();
		}

		private void StopRefresh(bool rollback)
		{
			objectSelectControl.StopRefresh(rollback);
		}

		/// <summary>
		/// Ignored until LoadStateInternal has initialized the tree.
		/// </summary>
		private void SelectedObjectsChanged()
		{
			if (_initialized)
			{
				UpdateButtons();
			}
		}

		/// <summary>
		/// Designer layout. The English captions set here are replaced by InitializeLanguage.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkAllObjects = new DevExpress.XtraEditors.CheckEdit();
			this.lbChoose = new DevExpress.XtraEditors.LabelControl();
			this.chkStructure = new DevExpress.XtraEditors.CheckEdit();
			this.chkData = new DevExpress.XtraEditors.CheckEdit();
			this.objectSelectControl = new ObjectSelectHierarchyControl();
			this.pnWarning = new System.Windows.Forms.Panel();
			this.pbWarning = new System.Windows.Forms.PictureBox();
			this.lbWarning = new DevExpress.XtraEditors.LabelControl();
			this.pnWarning.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbWarning).BeginInit();
            this.SuspendLayout();
			this.lbChoose.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbChoose.Location = new System.Drawing.Point(20, 16);
            lbChoose.Name = "lbChoose";
            lbChoose.TabIndex = 0;
            chkStructure.Properties.AutoWidth = true;
            chkStructure.Name = "chkStructure";
            chkStructure.Location = new System.Drawing.Point(50, 40);
            chkStructure.Text = "S&tructure";
            chkStructure.TabIndex = 1;
            chkData.Properties.AutoWidth = true;
            chkData.Name = "chkData";
            chkData.Location = new System.Drawing.Point(50, 65);
            chkData.Text = "&Data";
            chkData.TabIndex = 2;
            objectSelectControl.Name = "objectSelectControl";
            objectSelectControl.Location = new System.Drawing.Point(20, 100);
            objectSelectControl.Size = new System.Drawing.Size(450, 130);
            objectSelectControl.TabIndex = 3;
            objectSelectControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.objectSelectControl.Lock += new System.EventHandler(Lock_Event);
			this.objectSelectControl.Unlock += new System.EventHandler(Unlock_Event);
			this.objectSelectControl.SelectedObjectsChanged += new System.EventHandler(SelectedObjectsChanged_Event);
            chkAllObjects.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkAllObjects.Properties.AutoWidth = true;
            chkAllObjects.Location = new System.Drawing.Point(20, 238);
            chkAllObjects.Name = "chkAllObjects";
            chkAllObjects.TabIndex = 4;
			this.chkAllObjects.CheckedChanged += new System.EventHandler(chkAllObjects_CheckedChanged);
            chkAllObjects.Text = "&Include all objects";
			this.pnWarning.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnWarning.Controls.Add(this.lbWarning);
			this.pnWarning.Controls.Add(this.pbWarning);
			this.pnWarning.Location = new System.Drawing.Point(20, 238);
			this.pnWarning.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
            pnWarning.Name = "pnWarning";
            pnWarning.Size = new System.Drawing.Size(450, 22);
            pnWarning.BackColor = System.Drawing.SystemColors.Info;
            pnWarning.TabIndex = 5;
            pnWarning.Visible = false;
			this.pbWarning.Location = new System.Drawing.Point(3, 3);
            pbWarning.Name = "pbWarning";
            pbWarning.Size = new System.Drawing.Size(16, 16);
			((Control)this.pbWarning).TabIndex = 0;
			this.pbWarning.TabStop = false;
            lbWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbWarning.Appearance.Options.UseTextOptions = true;
            lbWarning.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            lbWarning.AutoSize = true;
			this.lbWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            lbWarning.Location = new System.Drawing.Point(25, 2);
            lbWarning.Name = "lbWarning";
            lbWarning.Size = new System.Drawing.Size(391, 17);
            lbWarning.TabIndex = 1;
            this.Name = "SchemaExportObjectsPage";
            this.Controls.Add(this.pnWarning);
            this.Controls.Add(this.chkAllObjects);
            this.Controls.Add(this.chkStructure);
            this.Controls.Add(this.chkData);
            this.Controls.Add(this.lbChoose);
            this.Controls.Add(this.objectSelectControl);
            this.Size = new System.Drawing.Size(488, 344);
			this.pnWarning.ResumeLayout(false);
			this.pnWarning.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.pbWarning).EndInit();
            this.ResumeLayout();
		}

		private void InitializeLanguage()
		{
            chkStructure.Text = Devart.SytaTor.SchemaToolsRes.SchemaExportObjectsPage_chkStructure_Text;
            chkData.Text = Devart.SytaTor.SchemaToolsRes.SchemaExportObjectsPage_chkData_Text;
            chkAllObjects.Text = Devart.SytaTor.SchemaToolsRes.SchemaExportObjectsPage_chkAllObjects_Text;
		}

		private void Lock_Event(object sender, System.EventArgs args)
		{
			_locked = true;
		}

		/// <summary>
		/// Maps the tree's selection to the three states: all selected gives Checked, some gives
		/// Indeterminate, none gives Unchecked. _locked is still true while this runs, so the
		/// CheckedChanged handler does not re-check nodes. The finally block clears the lock even
		/// if this throws.
		/// </summary>
		private void Unlock_Event(object sender, System.EventArgs args)
		{
			try
			{
				if (objectSelectControl.AllObjectsSelected)
				{
					chkAllObjects.CheckState = CheckState.Checked;
				}
				else if (objectSelectControl.HasSelectedObjects)
				{
					chkAllObjects.CheckState = CheckState.Indeterminate;
				}
				else
				{
					chkAllObjects.CheckState = CheckState.Unchecked;
				}
			}
			finally
			{
				_locked = false;
			}
			UpdateButtons();
		}

		private void Hierarchy_RefreshStarted(object sender, Devart.Shell.NodeEventArgs args)
		{
			OnHierarchyRefreshStarted();
		}

		private void Hierarchy_Refreshed(object sender, System.EventArgs args)
		{
			OnHierarchyRefreshed();
			SelectedObjectsChanged();
		}

		/// <summary>
		/// After an async error the buttons are recalculated, so they are not left disabled from
		/// the refresh.
		/// </summary>
		private void Hierarchy_StartAsyncError(object sender, Devart.Shell.AsyncExceptionEventArgs args)
		{
			SelectedObjectsChanged();
		}

		private void SelectedObjectsChanged_Event(object sender, System.EventArgs args)
		{
			UpdateButtons();
		}

		private void chkAllObjects_CheckedChanged(object sender, System.EventArgs args)
		{
			// Ignores changes made during loading or by Unlock_Event, so only user clicks check or
			// uncheck all nodes.
			if (!base.IsLoading && !_locked)
			{
				if (chkAllObjects.Checked)
				{
					objectSelectControl.CheckAllNodes();
				}
				else
				{
					objectSelectControl.UncheckAllNodes();
				}
				UpdateButtons();
			}
		}
	}
}
