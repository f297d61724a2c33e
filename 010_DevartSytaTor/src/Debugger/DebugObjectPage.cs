/*
 * A wizard page that lets the user pick one function or procedure and stores that choice in the
 * owning DebugWizard. The constructor builds a TableDestinationControl that lists only functions
 * and procedures, gets its presenter from the wizard's container, and subscribes to the control's
 * property changes. LoadStateInternal fills the control from the wizard's current Procedure. If
 * there is none, it uses a connection and, where the wizard supports it, an owner. SaveState
 * writes the selected item back to the wizard. Each selection change runs SaveState and then
 * UpdateButtons, so CanContinue and the wizard's own checks see the new Procedure.
 */
using System.Windows.Forms;

using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.UI;
using Devart.Shell.Wizards;

using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.UI.Interfaces;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Debugger
{
	public class DebugObjectPage : WizardPage
	{
		protected TableDestinationControl tableDestinationControl;
		
		public DebugObjectPage(IWizard wizard) : base(wizard)
		{
			// Layout is suspended while the control is set up, so it is laid out once at
			// ResumeLayout.
			SuspendLayout();
			
			this.Padding = new Padding(8);
			
			tableDestinationControl = new TableDestinationControl(false);
			tableDestinationControl.DestinationPresenter = Wizard.Container.Resolve<ITableDestinationPresenter>();
			tableDestinationControl.SetProperty(DestinationProperty.AssociateConnection, Wizard.Provider);

			tableDestinationControl.Name = "tableDestinationControl";
			tableDestinationControl.Dock = DockStyle.Fill;
			tableDestinationControl.AllowCreation = false;
			tableDestinationControl.ListContentType = ListContentTypes.Function | ListContentTypes.Procedure;
			tableDestinationControl.PropertyChanged += OnPropertyChanged;
			
			this.Controls.Add(tableDestinationControl);
			this.ActiveControl = tableDestinationControl;

			ResumeLayout();

			// The filter comes from the wizard. DebugWizard itself returns null, and subclasses
			// can override it to pass a predicate here.
			tableDestinationControl.DbObjectsFilter = Wizard.DbObjectsFilter;
		}

		protected override bool CanContinue
		{
			get
			{
				// Next stays disabled until the base allows it and the control reports ready.
				return base.CanContinue && tableDestinationControl.IsReady;
			}
		}

		protected new DebugWizard Wizard
		{
			get
			{
				// The cast throws if the page is hosted by a wizard that is not a DebugWizard.
				return (DebugWizard)base.Wizard;
			}
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			// A reload resets the connection, owner and selection. A plain load only re-selects
			// the wizard's procedure.
			if (reload)
			{
				// EndInit sits in finally, so it also runs when the owner branch returns early.
				tableDestinationControl.BeginInit();
				try
				{
					IDbProcedure source = Wizard.Procedure;
					if (source == null)
					{
						IDataConnection dataConnection = null;

						if (Wizard.ConnectionSupport != null)
							dataConnection = Wizard.ConnectionSupport.DataConnection;

						// The connection comes from the wizard's ConnectionSupport first, then
						// falls back to the current connection.
						if (dataConnection == null)
							dataConnection = SytaTorUtils.GetCurrentConnection(true);

						tableDestinationControl.SetProperty(DestinationProperty.DataConnection, dataConnection);

						if (Wizard.IsPropertySupported("WizardPropertyDatabase"))
						{
							var objectOwner = Wizard.GetProperty("WizardPropertyDatabase") as string;
							if (!string.IsNullOrEmpty(objectOwner))
							{
								tableDestinationControl.SetProperty(DestinationProperty.Owner, objectOwner);
								return;
							}
						}
					}
					else
					{
						tableDestinationControl.SetProperty(DestinationProperty.DataConnection, source.ConnectionSupport.DataConnection);
						tableDestinationControl.SetProperty(DestinationProperty.Owner, source.Owner);
						tableDestinationControl.SetProperty(DestinationProperty.SelectedItem, source);
						// The control is re-enabled because SaveState only reads the selection
						// while the control is enabled.
						tableDestinationControl.Enabled = true;
					}
				}
				finally
				{
					tableDestinationControl.EndInit();
				}
			}
			else
			{
				var procedure = Wizard.Procedure;
				if (procedure != null)
					tableDestinationControl.SetProperty(DestinationProperty.SelectedItem, procedure);
			}
		}

		public override void SaveState()
		{
			if (tableDestinationControl.Enabled)
			{
				var destinationItem = (IDbProcedure)tableDestinationControl.GetProperty(DestinationProperty.SelectedItem);
				var procedure = Wizard.Procedure;
				// The check compares references, so selecting an equal but different object still
				// replaces the Procedure. A null selection clears an existing Procedure.
				if (procedure == null || !ReferenceEquals(procedure, destinationItem))
				{
					// The wizard only takes its ConnectionSupport from the selection when it has
					// none yet.
					if (Wizard.ConnectionSupport == null && destinationItem != null)
						Wizard.ConnectionSupport = destinationItem.ConnectionSupport;
					
					Wizard.Procedure = destinationItem;
				}
			}
			
			base.SaveState();
		}

		void OnPropertyChanged(object sender, PropertyChangedEventArgs<DestinationProperty> e)
		{
			if (e.PropertyId == DestinationProperty.SelectedItem)
			{
				// SaveState runs before UpdateButtons so the button states are computed from the
				// newly selected Procedure.
				SaveState();
				UpdateButtons();
			}
		}
	}
}
