/*
 * Tracks the result grids that appear under the first grid panel of a SQL results control. The
 * panel's ControlAdded and ControlRemoved events attach or detach a handler on each host control.
 * When a host gains a child that looks like a grid, that child is wrapped in a QueryResultGrid on
 * its UI thread, added to the grids list and announced through GridsAdded. Removing a host, or
 * disposing this container, raises GridsRemoved, then disposes every grid and clears the list.
 * Plugins from the SQL provider's container are initialized with this container when it is built
 * and disposed with it. Command handling is delegated to CommandTargetHelper, and XML persistence
 * and the Changed event do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	internal class QueryResultGridContainer : IDocumentViewControl, IDisposable, IQueryResultGridContainer, IFocusable, ICommandTarget
	{
		/// <summary>
		/// A single-element array reused for every GridsAdded event; each new grid overwrites slot
		/// 0.
		/// </summary>
		private IQueryResultGrid[] addedGrids;

		private readonly CommandTargetHelper commandTargetHelper;

		private readonly List<IQueryResultGridPlugin> plugins;

		private readonly Devart.SytaTor.Integration.Interop.UI.VSIntegration.Editors.DisplaySqlResultsControlAdapter resultsControl;

		/// <summary>
		/// Remembers the type of the last control recognized by name, so later children of that
		/// exact type match without the name test.
		/// </summary>
		private Type gridControlType;

		private IDocument document;

		private bool modified;

		private EventHandler<GridsCollectionChangedEventArgs> gridsAdded;

		private EventHandler<GridsCollectionChangedEventArgs> gridsRemoved;

		private readonly IList<IQueryResultGrid> grids = new List<IQueryResultGrid>();
		/// <summary>
		/// Only Controls[0] is hooked directly, because ControlAdded never fires for a host that is
		/// already present. Any other existing children are not hooked.
		/// </summary>
		public QueryResultGridContainer(Devart.SytaTor.Integration.Interop.UI.VSIntegration.Editors.DisplaySqlResultsControlAdapter resultsControl)
		{
			this.resultsControl = resultsControl;
			Panel panel = this.resultsControl.FirstGridPanel;
			panel.ControlAdded += new ControlEventHandler(OnPanelControlAdded);
			panel.ControlRemoved += new ControlEventHandler(OnPanelControlRemoved);
			if (panel.Controls.Count > 0)
			{
				panel.Controls[0].ControlAdded += new ControlEventHandler(OnGridHostControlAdded);
			}
			commandTargetHelper = new CommandTargetHelper();
			IIocContainer container = ServiceManager.GetContainer(Devart.Shell.Constants.SqlProviderId);
			// When no plugin manager is registered, plugins stays null, and Dispose skips the
			// plugin step.
			if (container.IsRegistered<IQueryResultGridPluginManager>())
			{
				plugins = new List<IQueryResultGridPlugin>();
				foreach (IQueryResultGridPlugin plugin in container.Resolve<IQueryResultGridPluginManager>().GetPlugins())
				{
					plugin.Initialize(this);
					plugins.Add(plugin);
				}
			}
		}
		/// <summary>
		/// Unsubscribing with new delegate instances works because delegate equality compares
		/// target and method. Grids are disposed last, after the plugins.
		/// </summary>
		public void Dispose()
		{
			Panel panel = resultsControl.FirstGridPanel;
			panel.ControlAdded -= new ControlEventHandler(OnPanelControlAdded);
			panel.ControlRemoved -= new ControlEventHandler(OnPanelControlRemoved);
			if (panel.Controls.Count > 0)
			{
				panel.Controls[0].ControlAdded -= new ControlEventHandler(OnGridHostControlAdded);
			}
			if (plugins != null)
			{
				foreach (IQueryResultGridPlugin plugin in plugins)
				{
					plugin.TryDispose();
				}
			}
			DisposeGrids();
		}
		public IDocument Document
		{
			get
			{
				return document;
			}
			set
			{
				document = value;
			}
		}
		/// <summary>
		/// This view has nothing to persist, which matches the empty LoadFromXml and SaveToXml.
		/// </summary>
		public bool HasDataToSerialize
		{
			get
			{
				return false;
			}
		}
		public bool IsFocused
		{
			get
			{
				return FocusedGrid != null;
			}
		}
		public bool Modified
		{
			get
			{
				return modified;
			}
			set
			{
				modified = value;
			}
		}
		public string ShortcutContext
		{
			get
			{
				return string.Empty;
			}
		}
		public IEnumerable<IQueryResultGrid> Grids
		{
			get
			{
				return grids;
			}
		}
		public IQueryResultGrid FocusedGrid
		{
			get
			{
				// The cast relies on the list holding only QueryResultGrid items, which holds here
				// because OnGridHostControlAdded is the only place that adds to it.
				return grids.FirstOrDefault((IQueryResultGrid grid) => ((QueryResultGrid)grid).IsFocused);
			}
		}
		public void LoadFromXml(XmlReader reader)
		{
		}
		public void SaveToXml(XmlWriter writer, bool full = false)
		{
		}
		/// <summary>
		/// Handlers are stored in commandTargetHelper, which also answers UpdateCommand and
		/// InvokeCommand.
		/// </summary>
		public void RegisterCommandHandlers(string category, string name, CommandHandler updateHandler, CommandHandler invokeHandler)
		{
			commandTargetHelper.RegisterCommandHandlers(category, name, updateHandler, invokeHandler);
		}
		public CommandStatus UpdateCommand(ICommand command, object parameter)
		{
			return commandTargetHelper.UpdateCommand(command, parameter);
		}
		public CommandStatus InvokeCommand(ICommand command, object parameter)
		{
			return commandTargetHelper.InvokeCommand(command, parameter);
		}
		/// <summary>
		/// GridsRemoved is raised before disposal, so handlers still see live grids. After that,
		/// every grid is disposed and the list is emptied.
		/// </summary>
		private void DisposeGrids()
		{
			gridsRemoved?.Invoke(this, new GridsCollectionChangedEventArgs(grids));
			foreach (IQueryResultGrid grid in grids)
			{
				((IDisposable)grid).Dispose();
			}
			grids.Clear();
		}
		private void OnPanelControlAdded(object sender, ControlEventArgs args)
		{
			args.Control.ControlAdded += new ControlEventHandler(OnGridHostControlAdded);
		}
		/// <summary>
		/// Removing any host disposes all tracked grids, not only the grids inside that host.
		/// </summary>
		private void OnPanelControlRemoved(object sender, ControlEventArgs args)
		{
			args.Control.ControlAdded -= new ControlEventHandler(OnGridHostControlAdded);
			DisposeGrids();
		}
		/// <summary>
		/// A child is taken as a grid when its type equals the remembered type, or when its type
		/// name contains "Grid". The second case also replaces the remembered type. For example, a
		/// first child of type XyzGrid is matched by name; the next XyzGrid matches by type, and a
		/// child whose type name lacks "Grid" is ignored.
		/// </summary>
		private void OnGridHostControlAdded(object sender, ControlEventArgs args)
		{
			Control gridControl = null;
			Type type = args.Control.GetType();
			if (type == gridControlType)
			{
				gridControl = args.Control;
			}
			else if (args.Control.GetType().Name.Contains("Grid"))
			{
				gridControlType = type;
				gridControl = args.Control;
			}
			if (gridControl != null)
			{
				// The wrapping is queued to the control's UI thread and runs after this handler
				// returns. BeginInvoke needs the control's handle to exist.
				gridControl.BeginInvoke(new MethodInvoker(delegate
				{
					QueryResultGrid item = new QueryResultGrid(gridControl);
					grids.Add(item);
					if (addedGrids == null)
					{
						addedGrids = new IQueryResultGrid[1];
					}
					addedGrids[0] = item;
					gridsAdded?.Invoke(this, new GridsCollectionChangedEventArgs(addedGrids));
				}));
			}
		}
		/// <summary>
		/// Same lock-free CompareExchange loop as the other events; a retry happens only when
		/// another thread changed gridsAdded mid-update.
		/// </summary>
		public event EventHandler<GridsCollectionChangedEventArgs> GridsAdded
		{
			add
			{
				EventHandler<GridsCollectionChangedEventArgs> current = gridsAdded;
				EventHandler<GridsCollectionChangedEventArgs> original;
				do
				{
					original = current;
					EventHandler<GridsCollectionChangedEventArgs> combined = (EventHandler<GridsCollectionChangedEventArgs>)global::System.Delegate.Combine(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref gridsAdded, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler<GridsCollectionChangedEventArgs> current = gridsAdded;
				EventHandler<GridsCollectionChangedEventArgs> original;
				do
				{
					original = current;
					EventHandler<GridsCollectionChangedEventArgs> combined = (EventHandler<GridsCollectionChangedEventArgs>)global::System.Delegate.Remove(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref gridsAdded, combined, original);
				}
				while (current != original);
			}
		}
		public event EventHandler<GridsCollectionChangedEventArgs> GridsRemoved
		{
			add
			{
				EventHandler<GridsCollectionChangedEventArgs> current = gridsRemoved;
				EventHandler<GridsCollectionChangedEventArgs> original;
				do
				{
					original = current;
					EventHandler<GridsCollectionChangedEventArgs> combined = (EventHandler<GridsCollectionChangedEventArgs>)global::System.Delegate.Combine(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref gridsRemoved, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler<GridsCollectionChangedEventArgs> current = gridsRemoved;
				EventHandler<GridsCollectionChangedEventArgs> original;
				do
				{
					original = current;
					EventHandler<GridsCollectionChangedEventArgs> combined = (EventHandler<GridsCollectionChangedEventArgs>)global::System.Delegate.Remove(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref gridsRemoved, combined, original);
				}
				while (current != original);
			}
		}
		/// <summary>
		/// Subscriptions are discarded and the event is never raised.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
			}
			remove
			{
			}
		}
	}
}
