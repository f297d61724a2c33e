/*
 * Implements a wizard page that shows a database object tree and collects the objects the user
 * checks. On reload it takes a hierarchy from the wizard, locks the page, applies the show-all
 * setting, and subscribes to the hierarchy's refresh events. refreshingCounter counts outstanding
 * locks. Refresh starts and tree locks increment it, and refresh completions, tree unlocks and
 * async errors decrement it; Back and the checkbox are disabled on the first lock, and the
 * checkbox is re-enabled only when the count falls back to zero. After a refresh the page checks
 * the initial object or selects a database. SaveState writes the schema type and the flattened
 * selection back to wizard properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Wizards;
using Devart.Shell.UI;
using Devart.SytaTor.SchemaTools;

namespace Devart.SytaTor.Wizards
{
	public partial class ObjectSelectPage : WizardPage
	{
		protected ObjectSelectControl ocSelect;
        private CheckEdit chkShowAll;

        /// <summary>
        /// After the first refresh this holds the connection's database. After a user toggle of
        /// show-all it holds the value StoreTree returned. A later refresh selects it while
        /// show-all is checked and then clears it.
        /// </summary>
        string objectFilter = string.Empty;

        /// <summary>
        /// True while the tree control is locked, while OnHierarchyRefreshed runs, or while the
        /// hierarchy refreshes; it disables Cancel and Next.
        /// </summary>
        private bool IsRefreshing
        {
            get { return isLocked || isRefreshing || connectionHierarchy.IsRefreshing; }
        }
		private IDataConnectionHierarchy connectionHierarchy;
		private bool isRefreshing = false;
		/// <summary>
		/// Read from the wizard only on reload and only while null. It is checked once after the
		/// first refresh, then cleared here and in the wizard.
		/// </summary>
		private object initialObject = null;
		private bool isLocked = false;
		private bool isShowAllLocked = false;
		/// <summary>
		/// Set only when the wizard supports AllowShowAll and it is true; otherwise the checkbox is
		/// never enabled by lock handling.
		/// </summary>
		private bool allowShowAll = false;
		/// <summary>
		/// Set on reload so the first CheckShowAll initializes the tree from the new hierarchy
		/// instead of clearing it and starting a refresh.
		/// </summary>
		private bool skipRefresh = false;
		protected bool hierarchyRefreshed = false;
		protected bool modified;
		/// <summary>
		/// True from LoadStateInternal until SaveState; UnlockControlInternal decrements the lock
		/// count only while it is set.
		/// </summary>
		private bool isLoading = false;

        // Events
        private EventHandler hierarchyRefreshed_Handler;
        /// <summary>
        /// The handlers are kept in fields so the same delegate instances can be removed from an
        /// old hierarchy and from the checkbox.
        /// </summary>
        private EventHandler<NodeEventArgs> hierarchyRefreshStarted_Handler;
        private EventHandler<HierarchyAsyncErrorEventArgs> asyncError_Handler;
        private EventHandler chkShowAll_CheckedChanged_Handler;

        /// <summary>
        /// Set when a show-all toggle clears the hierarchy, so the next refresh completion selects
        /// a database in the emptied tree.
        /// </summary>
        private bool showEmptyHierarchy = false;

        // Refreshing counter
        private int refreshingCounter = 0;

        private System.ComponentModel.Container components = null;
     
		public ObjectSelectPage(IWizard wizard) : base (wizard)
		{
			InitializeComponent();
			InitializeUIText();

			if (wizard == null)
				return;

            // Attach events
            this.hierarchyRefreshStarted_Handler = new EventHandler<NodeEventArgs>(NodeRefreshStartedHandler);
            this.hierarchyRefreshed_Handler = new EventHandler(NodeRefreshedHandler);
            this.asyncError_Handler = new EventHandler<HierarchyAsyncErrorEventArgs>(AsyncErrorHandler);

			// Without AllowShowAll the checkbox is hidden and disabled and the tree is heightened
			// into its space. The method returns before the checkbox handler is attached, so
			// allowShowAll stays false.
			if (!Wizard.IsPropertySupported("AllowShowAll") || !(bool)Wizard.GetProperty("AllowShowAll"))
			{
				this.ocSelect.UseFullName = false;
                this.chkShowAll.Enabled = chkShowAll.Visible = false;
				this.SuspendLayout();
				this.ocSelect.Height = 252;
				this.ResumeLayout(false);
				return;
			}

            this.chkShowAll_CheckedChanged_Handler = new EventHandler(chkShowAll_CheckedChanged);

            //attach chkShowAll event for checkbox control
            this.chkShowAll.CheckedChanged += chkShowAll_CheckedChanged_Handler;

			allowShowAll = true;
			if (Wizard.IsPropertySupported("WizardPropertyShowAllText"))
				this.chkShowAll.Text = (string)Wizard.GetProperty("WizardPropertyShowAllText");
		}

		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                // Detach events
                ocSelect.Lock -= ocSelect_Lock;
                ocSelect.Unlock -= ocSelect_Unlock;
            }
            // Runs whether or not disposing is true. It stops a running tree refresh if any lock
            // is still counted, before the hierarchy is detached and disposed.
            UnlockControl();

			// DataConnectionHierarchy
			if (this.connectionHierarchy != null)
				DetachAndDisposeHierarchy();
			
			if( disposing )
			{
			    if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        public Hashtable SelectedObjects
        {
            get { return ocSelect.SelectedObjects; }
        }

        public bool HasSelectedObjects
        {
            get { return this.ocSelect.SelectedObjectsCount > 0; }
        }

        public bool Modified
        {
            get { return modified; }
        }

        protected override bool CanContinue
        {
            get { return !IsRefreshing && this.HasSelectedObjects; }
        }

        internal IDataConnectionHierarchy ConnectionHierarchy
        {
            get { return connectionHierarchy; }
        }

        /// <summary>
        /// With show-all unchecked this is always Simplified, whatever the wizard holds. With it
        /// checked, Advanced stays Advanced and any other value becomes Mixed.
        /// </summary>
        private SchemaType SchemaType
        {
            get 
            { 
                SchemaType type = (SchemaType)Wizard.GetProperty("SchemaType");
                if (!chkShowAll.Checked)
                    return SchemaType.Simplified;

                return type == SchemaType.Advanced ? SchemaType.Advanced : SchemaType.Mixed;
            }
        }

		#region IWizardPage overriden methods

        public override void SaveState()
        {
            base.SaveState();
            // Clearing isLoading first means later unlock events no longer decrement the counter.
            isLoading = false;

            // Detach events
            UnlockControl();

            if (Wizard.IsPropertySupported("SchemaType"))
                Wizard.SetProperty("SchemaType", SchemaType);
            
            if (Wizard.IsPropertySupported("SelectedObjects"))
            {
                System.Collections.Generic.List<IDbObject> list = new System.Collections.Generic.List<IDbObject>();
                // SelectedObjects maps keys to SortedLists of nodes. Each node's NodeObject is
                // cast to IDbObject and added to one flat list.
                foreach (DictionaryEntry de in SelectedObjects)
                {
                    SortedList schemaPair = (SortedList)de.Value;
                    foreach( DictionaryEntry entry in schemaPair )
                        list.Add((IDbObject)((INode)entry.Value).NodeObject);
                }
                Wizard.SetProperty("SelectedObjects", list);
            }
        }

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			this.modified = false;
			this.isLoading = true;

			// A load without reload only recomputes the buttons.
			if (reload)
			{
				// Get initial object
				if (this.initialObject == null && Wizard.IsPropertySupported("InitialObject"))
					this.initialObject = Wizard.GetProperty("InitialObject");


                this.hierarchyRefreshed = false;
				try
				{
					// Detach events for old hierarchy
					if (this.connectionHierarchy != null)
						this.DetachAndDisposeHierarchy();

					// The new hierarchy is locked before any events are attached, so the count is
					// 1 and the matching decrement comes from its Refreshed event. On an
					// exception, UnlockControlInternal undoes that lock and the next load is
					// marked as a reload.
					this.connectionHierarchy = (IDataConnectionHierarchy)GetNewHierarchy();
					this.skipRefresh = true;

                    // Lock control
                    LockControl();

					CheckShowAll();
					// Attach events for new hierarchy
					this.connectionHierarchy.RefreshStarted += this.hierarchyRefreshStarted_Handler;
					this.connectionHierarchy.Refreshed += this.hierarchyRefreshed_Handler;
					this.connectionHierarchy.AsyncError += this.asyncError_Handler;
				}
				catch (Exception ex)
				{
                    NextTimeReload();
					ServiceManager.HandleException(this, ex);
				    this.UnlockControlInternal();
				}
			}
            else
                UpdateButtons();
		}

        /// <summary>
        /// Cancel is disabled while anything refreshes, and Next also needs at least one checked
        /// object.
        /// </summary>
        protected override void UpdateButtons()
        {
            base.UpdateButtons();

            Wizard.SetButtonsState(WizardButtons.Cancel, !IsRefreshing);
            Wizard.SetButtonsState(WizardButtons.Next, CanContinue);
        }

		#endregion

		#region GetNewHierarchy
		/// <summary>
		/// Returns new hierarchy
		/// </summary>
		protected virtual object GetNewHierarchy()
		{
			return Wizard.GetProperty("StructureHierarchy");
		}
		#endregion

		#region Overridable handlers
		/// <summary>
		/// Selects initial object when hierarchy has been refreshed
		/// </summary>
		protected virtual void OnHierarchyRefreshed()
		{
			// This reentry guard stops nested refresh notifications from running the selection
			// logic twice.
			if (isRefreshing)
				return;

			this.isRefreshing = true;
			try
			{
				// The first refresh after a reload checks the initial object, or selects the
				// connection's database if show-all emptied the tree. Later refreshes only select
				// the stored filter or nothing, then clear the filter.
				if (!hierarchyRefreshed)
				{
					if (this.initialObject != null)
					{
                        this.ocSelect.BeginUpdate();
					    try
					    {
					        this.ocSelect.CheckNode(this.initialObject);
					    }
                        finally
                        {
                            // If the page was disposed while the node was being checked, the
                            // finally block throws OperationCanceledException instead of calling
                            // EndUpdate.
                            if (IsDisposed)
                                throw new OperationCanceledException();
                            this.ocSelect.EndUpdate();
                        }

                        this.initialObject = null;
						if (Wizard.IsPropertySupported("InitialObject"))
                            Wizard.SetProperty("InitialObject", null);
                    }
                    else if (this.allowShowAll && showEmptyHierarchy)
                    {
                        showEmptyHierarchy = false;
                        this.ocSelect.SelectDatabase(this.connectionHierarchy.ConnectionSupport.Database, false);
                    }
                    objectFilter = this.connectionHierarchy.ConnectionSupport.Database;
                    hierarchyRefreshed = true;
                }
                else
                {
                    if (this.showEmptyHierarchy)
                    {
                        this.showEmptyHierarchy = false;
                        this.ocSelect.SelectDatabase(this.chkShowAll.Checked ? objectFilter : string.Empty, false);
                    }
                    objectFilter = string.Empty;
                }
            }
			finally
			{
				this.isRefreshing = false;
			}
			UpdateButtons();
		}
		#endregion

		#region Locks/unlocks possibility of the page for cancelling until selected objects has been saved into list
		/// <summary>
		/// Only the transition from zero to one disables the checkbox and Back; nested locks only
		/// raise the count.
		/// </summary>
		private void LockControl()
		{
            if (refreshingCounter == 0)
            {
                if (allowShowAll)
                    this.chkShowAll.Enabled = false;

                this.Wizard.SetButtonsState(WizardButtons.Back, false);
            }
			refreshingCounter++;
		}

		/// <summary>
		/// This does not change the count. When any lock is outstanding it only asks the tree
		/// control to stop its refresh.
		/// </summary>
		private void UnlockControl()
		{
            if (refreshingCounter != 0)
            {
                ocSelect.StopRefresh(false);
            }
        }

		/// <summary>
		/// Example: a refresh start makes the count 1 and a tree lock makes it 2. The tree unlock
		/// brings it to 1 with no UI change, and the refresh completion brings it to 0, which
		/// re-enables the checkbox unless isShowAllLocked and updates the buttons.
		/// </summary>
		private void UnlockControlInternal()
		{
            if (isLoading)
			{
				refreshingCounter--;
				if (refreshingCounter == 0)
				{
                    if (allowShowAll)
                        this.chkShowAll.Enabled = !isShowAllLocked;
                                            
                    UpdateButtons();
				}
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Detaches events from and disposes hierarchy
		/// </summary>
		private void DetachAndDisposeHierarchy()
		{
            // The three handlers are removed before disposal so the old hierarchy can no longer
            // call into this page. Nulling the field keeps Dispose and reload from repeating this.
            this.connectionHierarchy.RefreshStarted -= this.hierarchyRefreshStarted_Handler;
            this.connectionHierarchy.Refreshed -= this.hierarchyRefreshed_Handler;
            this.connectionHierarchy.AsyncError -= this.asyncError_Handler;
			this.connectionHierarchy.TryDispose();
			this.connectionHierarchy = null;
		}
		#endregion
        
        #region InitializeComponent
		private void InitializeComponent()
		{
            this.ocSelect = new Devart.SytaTor.ObjectSelectControl();
            this.chkShowAll = new DevExpress.XtraEditors.CheckEdit();
            this.SuspendLayout();
            // 
            // ocSelect
            // 
            this.ocSelect.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.ocSelect.Location = new System.Drawing.Point(8, 8);
            this.ocSelect.Name = "ocSelect";
            this.ocSelect.ShowHeader = false;
            this.ocSelect.Size = new System.Drawing.Size(479, 228);
            this.ocSelect.TabIndex = 0;
            this.ocSelect.UseFullName = true;
            // attach for Lock and Unlock ocSelect control event
            this.ocSelect.Lock += new EventHandler(ocSelect_Lock);
            this.ocSelect.Unlock += new EventHandler(ocSelect_Unlock);

            this.ocSelect.SelectedObjectsChanged += new EventHandler(ocSelect_SelectedObjectsChanged);
            // 
            // chkShowAll
            // 
            this.chkShowAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.chkShowAll.Location = new System.Drawing.Point(8, 244);
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.Size = new System.Drawing.Size(206, 16);
            this.chkShowAll.TabIndex = 1;
            this.chkShowAll.Text = "Show &all objects";
            // 
            // ObjectSelectPage
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                          this.ocSelect,
                                                          this.chkShowAll});
            this.Name = "ObjectSelectPage";
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);

        }

        private void InitializeUIText()
        {
            this.chkShowAll.Text = Devart.SytaTor.SchemaToolsRes.ObjectSelectPage_chkShowAll_Text;
        }
		#endregion

		#region Event Handlers

		/// <summary>Applies the show-all box to a new hierarchy, as a change made in code (no event arguments).</summary>
		private void CheckShowAll()
		{
			chkShowAll_CheckedChanged(chkShowAll, null);
		}

		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
            // A user toggle keeps the StoreTree result in objectFilter. The call from CheckShowAll
            // passes null arguments, so it stores the tree but leaves the filter unchanged.
            if (e != null)
                this.objectFilter = ocSelect.StoreTree();
            else
                ocSelect.StoreTree();

			// While the hierarchy is refreshing, the checkbox is flipped back with the handler
			// detached so the revert does not re-enter this method.
			if (this.connectionHierarchy.IsRefreshing)
			{
				chkShowAll.CheckedChanged -= chkShowAll_CheckedChanged_Handler;
				chkShowAll.Checked = !chkShowAll.Checked;
				chkShowAll.CheckedChanged += chkShowAll_CheckedChanged_Handler;
				return;
			}

			ServiceManager.Wait.Start();

    		try
			{
				// The schema type is set before the tree is initialized or refreshed, so nodes
				// load at the chosen level of detail.
				connectionHierarchy.SchemaType = SchemaType;
				if (skipRefresh)
				{
					ocSelect.InitializeTree(connectionHierarchy);
					skipRefresh = false;
				}
                else
				{
					// Clears the tree, resets the hierarchy and starts a new refresh. The flag
					// makes that refresh's completion select a database.
					ocSelect.ClearObjects();
                    ocSelect.SelectFirstNode();
                    connectionHierarchy.ClearHierarchy();
					showEmptyHierarchy = true;
					connectionHierarchy.StartRefresh(null);
				}
			}
			catch (Exception)
			{
                // Any failure marks the page for reload on its next load and is rethrown; the wait
                // indicator stops in every case.
                NextTimeReload();
                throw;
			}
            finally
            {
                ServiceManager.Wait.Stop();
            }
		}

		/// <summary>
		/// Selection runs before the unlock, so the buttons are recomputed with the new selection
		/// when the count reaches zero.
		/// </summary>
		private void NodeRefreshedHandler(object sender, EventArgs e)
		{
			OnHierarchyRefreshed();
			UnlockControlInternal();
		}

        private void ocSelect_Lock(object sender, EventArgs e)
        {
            // isLocked also feeds IsRefreshing, so Next and Cancel stay disabled while the tree
            // control holds its lock.
            isLocked = true;

            LockControl();

            // Recount controls
            UpdateButtons();
        }

        private void ocSelect_Unlock(object sender, EventArgs e)
        {
            isLocked = false;

            UnlockControlInternal();

            // Recount controls
            UpdateButtons();
        }

		private void NodeRefreshStartedHandler(object sender, NodeEventArgs e)
		{
            LockControl();
		}

		/// <summary>
		/// Balances the lock taken at refresh start, so a failed refresh still decrements the
		/// counter.
		/// </summary>
		private void AsyncErrorHandler(object sender, AsyncExceptionEventArgs e)
		{
			this.UnlockControlInternal();
		}

		private void ocSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			// modified is set when the selection becomes empty or the page can continue. The
			// wizard is only marked modified when IsLoading is false and the first refresh has
			// finished.
			if (this.ocSelect.SelectedObjectsCount == 0 || this.CanContinue)
				this.modified = true;

			if (!IsLoading && hierarchyRefreshed)
				((Wizard)Wizard).SetModified();

            // While any lock is counted the buttons are left alone; the final unlock recomputes
            // them.
            if (refreshingCounter == 0)
            {
                // Recount controls
                UpdateButtons();
            }
		}
		#endregion
	}
}
