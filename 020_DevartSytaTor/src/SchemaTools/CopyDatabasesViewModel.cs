/*
 * Backs a copy-databases view. It lists the source server's user databases as Dolc items, gives
 * each a suffix so its target name clashes with nothing, and copies the included ones through
 * so8T. Setting SourceConnection or TargetConnection clones the connection into the shared lo80
 * task and reloads the list, and ApplySelection matches a saved selection back onto the items by
 * name. CopyAsync opens both cloned connections, awaits the copy and moves GeneralProgress from 50
 * to 550. OnProgress and ReportError update items on the UI thread.
 */
namespace Devart.SytaTor.SchemaTools
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using Devart;
	using Devart.SytaTor;
	using Devart.SytaTor.Data.Interfaces;
	using Devart.SytaTor.SchemaTools.CopyDatabase;
	using Devart.Shell;
	using Devart.Shell.Common;

	internal class CopyDatabasesViewModel : ViewModelBase, CopyDatabasesProgressReporter, IExport
	{
		private lo80 copyTask;
		private so8T copyManager;
		private IDataConnection sourceConnection;
		private IDataConnection targetConnection;

		/// <summary>
		/// These server databases are never listed for copying. LoadSourceDatabases also skips
		/// "sys" when the server supports it.
		/// </summary>
		private static readonly string[] systemDatabases = new string[] { "information_schema", "mysql", "performance_schema" };

		private readonly BindingList<Dolc> databases = new BindingList<Dolc>();
		/// <summary>
		/// Holds a selection to be reapplied by name after the list reloads. ApplySelection sets it
		/// back to null once it has been applied.
		/// </summary>
		private IEnumerable<Co1E> databasesToSelect;

		private int generalProgress;
		private bool isCopying;

		private TimeSpan copyingTime;

		private int progressStep;

		public CopyDatabasesViewModel()
		{
			copyTask = new lo80();
			// The task works on a clone of the shared CopyDatabase option group. ShowOptions and
			// Refresh take a fresh clone to pick up changes.
			copyTask.Options = (CopyDatabaseOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("CopyDatabase")).Clone();
		}

		public IDataConnection SourceConnection
		{
			get
			{
				return sourceConnection;
			}
			set
			{
				// Only a different instance counts as a change. The task gets its own clone, which
				// LoadSourceDatabases and CopyAsync open.
				if (SetPropertyValue(ref sourceConnection, value, object.ReferenceEquals))
				{
					copyTask.SourceConnection = CloneConnection(sourceConnection).ConnectionSupport;
					LoadDatabases(true);
				}
			}
		}

		public IDataConnection TargetConnection
		{
			get
			{
				return targetConnection;
			}
			set
			{
				if (SetPropertyValue(ref targetConnection, value, object.ReferenceEquals))
				{
					copyTask.TargetConnection = CloneConnection(targetConnection).ConnectionSupport;
					// Only the target names need recomputing, so the source list and its flags are
					// kept.
					LoadDatabases(false);
				}
			}
		}

		public bool IsCopying
		{
			get
			{
				return isCopying;
			}
			private set
			{
				isCopying = value;
			}
		}

		public TimeSpan CopyingTime
		{
			get
			{
				return copyingTime;
			}
			private set
			{
				copyingTime = value;
			}
		}

		public BindingList<Dolc> DatabasesCollection
		{
			get
			{
				return databases;
			}
		}

		public IEnumerable<Co1E> DatabasesToSelect
		{
			get
			{
				return databasesToSelect;
			}
			set
			{
				// A null or empty selection is stored but not applied. This is what stops
				// ApplySelection's own reset to null from calling it again.
				if (SetPropertyValue(ref databasesToSelect, value, object.ReferenceEquals) && !DatabasesToSelect.IsNullOrEmpty())
				{
					ApplySelection();
				}
			}
		}

		public int GeneralProgress
		{
			get
			{
				return generalProgress;
			}
			set
			{
				SetPropertyValue(ref generalProgress, value, null);
			}
		}

		private int ProgressStep
		{
			get
			{
				return progressStep;
			}
			set
			{
				progressStep = value;
			}
		}

		private so8T CopyManager
		{
			get
			{
				if (copyManager == null)
				{
					// Created once, on first use. Both arguments are this view model, which
					// implements the progress and error interfaces.
					copyManager = new so8T(this, this);
				}
				return copyManager;
			}
		}

		private ISchemaObjectNameConverter NameConverter
		{
			get
			{
				// Throws when no source is set. The converter is resolved for the source
				// connection's provider.
				Guid provider = Guard.ArgumentNotNull(SourceConnection, "SourceConnection").Provider;
				return ServiceManager.GetContainer(provider).Resolve<ISchemaObjectNameConverter>(Array.Empty<object>());
			}
		}

		public async Task CopyAsync()
		{
			copyTask.Rol3((from vm in DatabasesCollection
						   where vm.Included
						   select vm.AolV()).ToList());

			if (copyTask.VolJ().Count != 0)
			{
				IsCopying = true;
				// With 3 databases the step is 500 / 3 = 166, so the bar reaches 50 + 3 × 166 =
				// 548, and the finally block sets 550. With more than 500 databases the step is 0,
				// and the bar stays at 50 until it jumps to 550.
				ProgressStep = 500 / copyTask.VolJ().Count;
				GeneralProgress = 50;

				DateTime start = DateTime.Now;

				try
				{
					copyTask.SourceConnection.Open();
					copyTask.TargetConnection.Open();

					await CopyManager.zo88(copyTask);
				}
				finally
				{
					// Runs even when the copy throws. It clears the queued items, so a later call
					// queues a fresh set.
					GeneralProgress = 550;
					copyTask.VolJ().Clear();
					CopyingTime = TimeSpan.FromTicks(DateTime.Now.Ticks - start.Ticks);
					IsCopying = false;
				}
			}
		}

		public void Cancel()
		{
			CopyManager.ao8l();
		}

		public void Refresh()
		{
			GeneralProgress = 0;

			// Assigns the field rather than the property, so the selection is not applied yet.
			// LoadDatabases(true) then rebuilds the items and applies it to them.
			databasesToSelect = DatabasesCollection
				.Where(itemVm => itemVm.Included)
				.Select(itemVm => new Co1E
				{
					SourceDatabase = itemVm.SourceDatabase,
					IncludeData = itemVm.IncludeData,
					DropIfExists = itemVm.DropIfExists
				}).ToArray();

			LoadDatabases(true);

			copyTask.Options = (CopyDatabaseOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("CopyDatabase")).Clone();
		}

		public void ShowOptions(IWin32Window owner)
		{
			using (CopyDatabaseOptionsForm copyDatabaseOptionsForm = new CopyDatabaseOptionsForm())
			{
				if (copyDatabaseOptionsForm.ShowDialog(owner) == DialogResult.OK)
				{
					copyTask.Options = (CopyDatabaseOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("CopyDatabase")).Clone();
				}
			}
		}

		private IDataConnection CloneConnection(IDataConnection connection)
		{
			IDataConnection dataConnection = (IDataConnection)((ICloneable)connection).Clone();
			// An open connection that prompted for its password passes its current connection
			// string to the clone. The clone is also told not to show the connect form.
			if (connection.ConnectionSupport.IsOpen && connection.ConnectionSupport.PromptForPassword)
			{
				dataConnection.ConnectionSupport.ConnectionString = connection.ConnectionSupport.ConnectionString;
				dataConnection.SuppressConnectForm = true;
			}
			return dataConnection;
		}

		private void LoadDatabases(bool reloadSource)
		{
			// Nothing loads without a source. A target set first is handled later, when the source
			// setter calls this method and finds the target present.
			if (SourceConnection == null)
			{
				return;
			}
			if (reloadSource)
			{
				LoadSourceDatabases();
			}
			if (TargetConnection != null)
			{
				AssignTargetDatabases();
			}
		}

		private void LoadSourceDatabases()
		{
			DatabasesCollection.Clear();
			copyTask.SourceConnection.Open();
			List<string> list = new List<string>(systemDatabases);
			if (SourceConnection.ConnectionSupport.ServerInformation.IsPropertySupported("SupportsSysDatabase"))
			{
				list.Add("sys");
			}
			string[] databaseNames = copyTask.SourceConnection.GetDatabaseNames(true);
			foreach (string text in databaseNames)
			{
				if (!list.Contains(text))
				{
					Dolc item = new Dolc(new Lolp
					{
						SourceDatabase = text
					});
					DatabasesCollection.Add(item);
				}
			}
			ApplySelection();
		}

		private void ApplySelection()
		{
			Guard.ArgumentNotNull(SourceConnection, "SourceConnection");

			if (DatabasesToSelect.IsNullOrEmpty())
			{
				return;
			}

			ISchemaObjectNameConverter te = NameConverter;

			foreach (Dolc itemVm in DatabasesCollection)
			{
				// Names are compared case-insensitively through the provider's converter, and the
				// first matching entry wins.
				Co1E co1E = DatabasesToSelect.FirstOrDefault((Co1E selection)
					=> te.Compare(itemVm.SourceDatabase, selection.SourceDatabase, ValidateOptions.CaseInsensitiveAndIgnoreSchema) == 0);

				if (co1E != null)
				{
					itemVm.Included = true;
					itemVm.IncludeData = co1E.IncludeData;
					itemVm.DropIfExists = co1E.DropIfExists;
				}
				else
				{
					// Items absent from the selection have all three flags cleared.
					itemVm.Included = (itemVm.IncludeData = (itemVm.DropIfExists = false));
				}
			}

			DatabasesToSelect = null;
		}

		private void AssignTargetDatabases()
		{
			copyTask.TargetConnection.Open();

			string[] targetDatabases = copyTask.TargetConnection.GetDatabaseNames(true);
			ISchemaObjectNameConverter te = NameConverter;
			foreach (Dolc itemVm in DatabasesCollection)
			{
				string suffix = null;
				int? num = null;
				string candidate = itemVm.SourceDatabase;
				// Example for source "shop": if "shop" exists on the target or is another item's
				// target name, suffix becomes "_copy". After that, each further clash sets num to
				// 1, then 2, giving "_copy1", "_copy2". With no clash the suffix stays null.
				while (
					targetDatabases.Any((string targetDatabase) => te.Compare(candidate, targetDatabase, ValidateOptions.CaseInsensitiveAndIgnoreSchema) == 0) ||
					DatabasesCollection.Where((Dolc other) => other != itemVm).Any((Dolc other) => te.Compare(candidate, other.TargetDatabase, ValidateOptions.CaseInsensitiveAndIgnoreSchema) == 0))
				{
					if (!string.IsNullOrEmpty(suffix))
					{
						num = ((!num.HasValue) ? new int?(1) : ((int?)(num + 1)));
					}
					suffix = "_copy" + num;
					candidate = itemVm.SourceDatabase + suffix;
				}
				itemVm.bol2(suffix);
				// Resets each item's progress before a copy.
				itemVm.Progress = new Loln(colh.None, 0);
			}
		}

		public void OnProgress(Lolp source, Loln progress)
		{
			Action action = delegate
			{
				// Finds the item by reference to its AolV() result. First throws if no item
				// matches.
				Dolc itemVm = DatabasesCollection.First((Dolc vm) => vm.AolV() == source);
				itemVm.Progress = progress;
				Loln progress2 = progress;
				// Only these two final states advance the overall bar, each by one ProgressStep.
				if (progress2.ooli() == colh.TablesCopiedAndSchemaSynchronized || progress2.ooli() == colh.TablesCreatedAndSchemaSynchronized)
				{
					GeneralProgress += ProgressStep;
				}
			};
			// Reports may arrive off the UI thread. BeginInvoke queues the update there without
			// waiting for it to run.
			if (ServiceManager.SyncInvoke.InvokeRequired)
			{
				ServiceManager.SyncInvoke.BeginInvoke(action, null);
			}
			else
			{
				action();
			}
		}

		public void ReportError(Lolp source, ErrorCategory errorCategory, string errorMessage)
		{
			Action action = delegate
			{
				Dolc itemVm = DatabasesCollection.First((Dolc vm) => vm.AolV() == source);
				// Errors pile up per item, and nothing here clears them.
				itemVm.Errors.Add(new Tuple<ErrorCategory, string>(errorCategory, errorMessage));
			};
			if (ServiceManager.SyncInvoke.InvokeRequired)
			{
				ServiceManager.SyncInvoke.BeginInvoke(action, null);
			}
			else
			{
				action();
			}
		}
	}
}
