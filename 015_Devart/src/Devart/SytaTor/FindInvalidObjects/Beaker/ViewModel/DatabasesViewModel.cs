/*
 * Holds the databases of the current connection as a checkable list, together with button text
 * showing how many are checked. GetDatabases loads the names off the UI thread. When switching
 * connections it remembers the checked names of the connection being left and restores them when
 * that connection returns. Refresh reloads the current connection while the view shows a wait
 * state.
 */
using DevExpress.Data.Extensions;
using DevExpress.Mvvm;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.Shell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Devart.SytaTor.FindInvalidObjects.View;

namespace Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel
{
	/// <summary>
	/// One database entry; both setters raise PropertyChanged only when the value actually changes.
	/// </summary>
	internal class ConnectionDatabase : ViewModelBase
	{
		private bool checked_;
		private string name;

		public ConnectionDatabase(string name, bool check = false)
		{
			this.DatabaseName = name;
			this.Checked = check;
		}

		public bool Checked
		{
			get { return this.checked_; }
			set
			{
				if (this.checked_ != value)
				{
					this.checked_ = value;
					RaisePropertyChanged("Checked");
				}
			}
		}

		public string DatabaseName
		{
			get { return this.name; }
			set
			{
				if (this.name != value)
				{
					this.name = value;
					RaisePropertyChanged("DatabaseName");
				}
			}
		}
	}

	internal class DatabasesViewModel : ViewModelBase
	{
		private Devart.SytaTor.IDataConnection connection;
		private IIocContainer container;
		private DatabasesView view;
		private BindingList<ConnectionDatabase> connectionDatabases;
		private string databasesText = FindInvalidObjectsRes.DatabasesView_btnShowBeakForm_Text;

		/// <summary>
		/// Checked database names per connection Name, saved when another connection replaces it.
		/// </summary>
		private Dictionary<string, string[]> prevConnectionDatabasesMap = new Dictionary<string, string[]>();

		public DatabasesViewModel(IIocContainer container)
		{
			this.container = container;
			this.ConnectionDatabases = new BindingList<ConnectionDatabase>();
		}

		public DatabasesView View
		{
			get { return this.view; }
			set { this.view = value; }
		}

		public string DatabasesText
		{
			get { return databasesText; }
			set
			{
				if (this.databasesText != value)
				{
					this.databasesText = value;
					RaisePropertyChanged("DatabasesText");
				}
			}
		}

		public BindingList<ConnectionDatabase> ConnectionDatabases
		{
			get { return this.connectionDatabases; }
			private set { this.connectionDatabases = value; }
		}

		private int CheckedCount
		{
			get
			{
				var res = 0;
				foreach (var con in ConnectionDatabases)
				{
					if (con.Checked)
						res++;
				}
				return res;
			}
		}

		/// <summary>
		/// Order matters here. The old connection's checked names are saved before the field is
		/// replaced, and items are added before checks are applied so CheckDatabases can find them.
		/// Checks come from the explicit list if given, otherwise from the names remembered for
		/// this connection, otherwise from the connection's own current database.
		/// </summary>
		public async Task GetDatabases(Devart.SytaTor.IDataConnection connection, string[] databases = null)
		{
			// With no usable connection the list empties and the current connection is dropped, so
			// its checks are not saved for next time.
			if (connection == null || connection.ConnectionSupport == null)
			{
				this.connection = null;
				this.ConnectionDatabases.Clear();
				UpdateText();
				return;
			}

			if (this.connection != null)
			{
				prevConnectionDatabasesMap[this.connection.Name] =  ConnectionDatabases.Where(d => d.Checked).Select(d => d.DatabaseName).ToArray();
			}
			this.connection = connection;

			ConnectionDatabases.Clear();
			UpdateText();

			// The provider is resolved and queried on a thread-pool thread; the loop below runs
			// after the await completes.
			IEnumerable<string> databaseNames = await Task.Run(() => {
				IFindInvalidObjectConnectionProvider provider = container.Resolve<IFindInvalidObjectConnectionProvider>();				
				return provider.GetDatabases(connection);
			});
			
			foreach (var db in databaseNames)
			{
				ConnectionDatabase model = new ConnectionDatabase(db);
				// Each item reports check changes so the button text follows them.
				model.PropertyChanged += OnChecked;
				ConnectionDatabases.Add(model);
			}

			if (databases == null)
			{
				string[] checkedDatabases;
				if (prevConnectionDatabasesMap.TryGetValue(this.connection.Name, out checkedDatabases))
				{
					CheckDatabases(checkedDatabases);
				}
				else if(!string.IsNullOrEmpty(this.connection.ConnectionSupport.Database))
				{
					CheckDatabases(new string[] { this.connection.ConnectionSupport.Database });
				}
			}
			else
			{
				CheckDatabases(databases);
			}
		}
		
		/// <summary>
		/// Repopulates the list of databases
		/// </summary>
		internal async void Refresh()
		{
            // The wait state is ended in finally, even if loading throws.
            View.OnWaitStart();
            try
            {
				await GetDatabases(connection);
			}
            finally
            {
                View.OnWaitFinish();
            }
        }

		/// <summary>
		/// With no checks the text is the plain resource string; with 3 checks it becomes that
		/// string plus "  &lt;b&gt;(3)&lt;/b&gt;".
		/// </summary>
		private void UpdateText()
		{
			int count = CheckedCount;
			if (count == 0)
			{
				DatabasesText = FindInvalidObjectsRes.DatabasesView_btnShowBeakForm_Text;
				return;
			}
			DatabasesText = FindInvalidObjectsRes.DatabasesView_btnShowBeakForm_Text +
				string.Format("  <b>({0})</b>", count);
		}

		public bool IsSomeDatabaseChecked
		{
			get
			{
				foreach (var db in ConnectionDatabases)
				{
					if (db.Checked)
						return true;
				}
				return false;
			}
		}

		private void OnChecked(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "Checked")
			{
				UpdateText();
				RaisePropertyChanged("CheckedCount");
			} 
		}

		/// <summary>
		/// Names are matched exactly with an invariant-culture comparison, which is case-sensitive.
		/// Names not in the list are skipped, and each check triggers OnChecked.
		/// </summary>
		private void CheckDatabases(string[] databasesToCheck)
		{
			foreach (var newConnDatabase in databasesToCheck)
			{
				int index = ConnectionDatabases.FindIndex(db => String.Equals(db.DatabaseName, newConnDatabase, StringComparison.InvariantCulture));
				if (index != -1)
				{
					ConnectionDatabases[index].Checked = true;
				}
			}
		}
	}
}
