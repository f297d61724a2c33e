/*
 * Backs the wizard page where the user picks a connection and databases for the invalid-object
 * search. SetupDatabasesAsync opens the chosen connection and then has DatabasesViewModel load its
 * databases, moving the wizard through its updating, ready and reset states. AllowAnalyze combines
 * the stored connection with the database selection and is announced again whenever
 * DatabasesViewModel raises a property change. ObjectTypes is fetched lazily from the connection
 * provider in the container.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using DevExpress.Mvvm;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;

namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
	internal class FindInvalidObjectsSearchParametersViewModel : ViewModelBase
	{
		public FindInvalidObjectsSearchParametersViewModel(IIocContainer container)
		{
			this.Container = container;
			this.ConnectionsViewModel = new DatabasesViewModel(container);

			ConnectionsViewModel.PropertyChanged += ConnectionsViewModel_PropertyChanged;
		}

		public IIocContainer Container { get; }

		public IDataConnection SelectedConnection
		{
			get { return _connection; }
		}

		public async System.Threading.Tasks.Task<bool> SetupDatabasesAsync(IDataConnection connection, string[] databases = null)
		{
			if (Wizard != null)
				Wizard.SetUpdatingState();

			try
			{
				if (connection != null)
				{
					// The field is cleared while the connection opens, so AllowAnalyze reads false
					// until the connection can be used; on cancellation or a database error the
					// previous connection is put back and false is returned.
					IDataConnection oldConnection = _connection;
					_connection = null;
					this.RaisePropertyChanged("AllowAnalyze");

					try
					{
						await connection.ConnectionSupport.OpenAsync(System.Threading.CancellationToken.None);
					}
					catch (System.OperationCanceledException)
					{
						_connection = oldConnection;
						return false;
					}
					catch (System.Data.Common.DbException)
					{
						_connection = oldConnection;
						return false;
					}
				}

				// A null connection skips the open step and is stored as it is.
				_connection = connection;
				this.RaisePropertyChanged("SelectedConnection");

				await ConnectionsViewModel.GetDatabases(this._connection, databases);

				this.RaisePropertyChanged("AllowAnalyze");
				if (Wizard != null)
					Wizard.SetReadyState(this);

				return true;
			}
			finally
			{
				// Runs on every exit, including after SetReadyState and on exceptions other than
				// the two caught above.
				if (Wizard != null)
					Wizard.ResetState();
			}
		}

		public IEnumerable<string> ObjectTypes
		{
			get
			{
				// Resolved from the container on first read and cached for the life of the view
				// model.
				if (_objectTypes == null)
				{
					IFindInvalidObjectConnectionProvider connectionProvider = this.Container.Resolve<IFindInvalidObjectConnectionProvider>();

					_objectTypes = connectionProvider.GetObjectTypes();
				}

				return _objectTypes;
			}
		}

		public DatabasesViewModel ConnectionsViewModel { get; private set; }

		public bool AllowAnalyze
		{
			get { return (this.SelectedConnection != null && ConnectionsViewModel.IsSomeDatabaseChecked); }
		}

		public IWizardDialogPage Wizard { get; set; }

		private void ConnectionsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.RaisePropertyChanged("AllowAnalyze");
		}

		private IDataConnection _connection;
		private IEnumerable<string> _objectTypes;
	}
}
