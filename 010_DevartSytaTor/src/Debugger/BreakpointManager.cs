/*
 * Holds the breakpoint list and a count per BreakpointKind, relays each breakpoint's enabled,
 * location and status changes as its own events, and saves and restores breakpoints in project
 * options XML. Additions go through InternalAddBreakpoint, which subscribes the relays, appends,
 * counts and fires BreakpointAdded. RemoveBreakpoints undoes those steps in reverse. Load hooks
 * the project service so the list and counters are cleared once the last project is removed.
 * AddBreakpoint, RemoveBreakpoints, ProcessBreakpoints, GetBreakpoints and the project-removed
 * reset run under _sync, so callbacks and events they trigger run while it is held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	internal class BreakpointManager
		: IBreakpointManager, IService, IPersistProjectOptions
	{
		#region Fields

		private readonly object _sync = new object();
		/// <summary>
		/// Handle returned by DoWhenServiceCreated, kept so Unload can dispose it through
		/// TryDispose.
		/// </summary>
		private IDisposable _hook;
		private List<BreakpointCharacteristics> _breakpoints = new List<BreakpointCharacteristics>(256);
		/// <summary>
		/// ResetCounters seeds General and Location with zero; AddToCounter creates an entry for
		/// any other kind on first use.
		/// </summary>
		private Dictionary<BreakpointKind, int> _counters = new Dictionary<BreakpointKind, int>(2);

		#endregion

		#region Constructor

		public BreakpointManager()
		{
		}
		#endregion

		#region Methods (Private)

		private void SetLoaded(bool value)
		{
			if (value)
			{
				// Connect and Disconnect are handed to ServiceManager so the ProjectRemoved
				// subscription follows the project service.
				_hook = ServiceManager.DoWhenServiceCreated<IProjectService>(Connect, Disconnect);
			}
			else
			{
				_hook.TryDispose();
			}
		}

		private void Connect(IProjectService service)
		{
			service.ProjectRemoved += OnProjectRemoved;
		}

		private void Disconnect(IProjectService service)
		{
			service.ProjectRemoved -= OnProjectRemoved;
		}

		/// <summary>
		/// Does not touch the breakpoint's own Enabled flag; it only attaches (true) or detaches
		/// (false) the three relay handlers, called with true on add and false on removal or
		/// Unload.
		/// </summary>
		private void SetEnabled(BreakpointCharacteristics b, bool enabled)
		{
			if (enabled)
			{
				b.EnabledChanged += OnBreakpointEnabledChanged;
				b.LocationChanged += OnBreakpointLocationChanged;
				b.StatusChanged += OnBreakpointStatusChanged;
			}
			else
			{
				b.EnabledChanged -= OnBreakpointEnabledChanged;
				b.LocationChanged -= OnBreakpointLocationChanged;
				b.StatusChanged -= OnBreakpointStatusChanged;
			}
		}

		/// <summary>
		/// Also empties the list but leaves relay handlers attached; Unload detaches them before
		/// calling this.
		/// </summary>
		private void ResetCounters()
		{
			_breakpoints.Clear();
			_counters[BreakpointKind.General] = 0;
			_counters[BreakpointKind.Location] = 0;
		}

		private void OnProjectRemoved(IProject project)
		{
			// Clears only when no projects remain, not on every removal.
			if (ServiceManager.Projects.Projects.Count == 0)
			{
				lock (_sync)
				{
					ResetCounters();
				}
			}
		}

		private void OnBreakpointEnabledChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> e)
		{
			EventUtils.Fire(EnabledChanged, this, e);
		}

		private void OnBreakpointLocationChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointLocation> e)
		{
			EventUtils.Fire(LocationChanged, this, e);
		}

		private void OnBreakpointStatusChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> e)
		{
			EventUtils.Fire(StatusChanged, this, e);
		}

		private void AddToCounter(BreakpointKind kind)
		{
			int temp;
			// A missing kind leaves temp at 0, so the first add stores 1.
			_counters.TryGetValue(kind, out temp);
			_counters[kind] = temp + 1;
		}

		private void DecFromCounter(BreakpointKind kind)
		{
			int temp;
			// A kind with no entry throws InvalidOperationException; Guard rejects a count that
			// would drop below zero before it is stored.
			if (_counters.TryGetValue(kind, out temp))
			{
				Guard.ArgumentNotNegative(--temp, "counter");
				_counters[kind] = temp;
				return;
			}
			throw new InvalidOperationException();
		}

		private IBreakpoint InternalAddBreakpoint
			(
				BreakpointLocation location,
				BreakpointKind kind,
				BreakpointStatus status,
				bool enabled
			)
		{
			BreakpointCharacteristics result = new BreakpointCharacteristics(location, kind, status, enabled);
			SetEnabled(result, true);
			_breakpoints.Add(result);

			// count
			AddToCounter(kind);

			// When reached from AddBreakpoint, this event fires while _sync is held.
			EventUtils.Fire(BreakpointAdded, this, new EventArgs<IBreakpoint>(result));
			return (result);
		}
		#endregion

		#region IBreakpointManager Members

		public IBreakpoint AddBreakpoint
			(
				BreakpointLocation location,
				BreakpointKind kind,
				BreakpointStatus status
			)
		{
			Guard.ArgumentNotNull(location, "location");

			lock (_sync)
			{
				return (InternalAddBreakpoint(location, kind, status, true));
			}
		}

		public void RemoveBreakpoints(BreakpointPredicate predicate)
		{
			lock (_sync)
			{
				for (int i = 0; i < _breakpoints.Count; ++i)
				{
					BreakpointCharacteristics breakpoint = _breakpoints[i];
					bool process = true;
					bool stop = false;
					// A null predicate removes everything. A predicate can set stop to end the
					// loop after the current element, which is still removed if it returned true.
					if (predicate != null)
					{
						process = predicate(breakpoint, ref stop);
					}

					if (process)
					{
						// disconnect from session
						SetEnabled(breakpoint, false);

						// Decrementing i makes the loop revisit slot i, now holding the next
						// element; removing at index 2 sets i to 1, and ++i checks index 2 again.
						_breakpoints.RemoveAt(i--);
						DecFromCounter(breakpoint.Kind);

						EventUtils.Fire(BreakpointRemoved, this, new EventArgs<IBreakpoint>(breakpoint));
					}

					if (stop)
						return;
				}
			}
		}

		public void ProcessBreakpoints(Action<IBreakpoint> actor)
		{
			if (actor == null)
				return;

			lock (_sync)
			{
				for (int i = 0; i < _breakpoints.Count; ++i)
				{
					actor(_breakpoints[i]);
				}
			}
		}

		public IList<IBreakpoint> GetBreakpoints(BreakpointPredicate predicate)
		{
			List<IBreakpoint> resultList = null;
			lock (_sync)
			{
				// no predicate - return all
				if (predicate == null)
				{
					// ConvertAll builds a new list, so callers get a snapshot they can change
					// without affecting _breakpoints.
					resultList = _breakpoints.ConvertAll<IBreakpoint>(delegate(BreakpointCharacteristics bpoint) { return (bpoint); });
				}
				else
				{
					resultList = new List<IBreakpoint>();
					for (int i = 0; i < _breakpoints.Count; ++i)
					{
						BreakpointCharacteristics bpoint = _breakpoints[i];
						bool enough = false;
						if (predicate(bpoint, ref enough))
						{
							resultList.Add(bpoint);
						}
						// enough is checked after the add, so the breakpoint that sets it is still
						// included when it matched.
						if (enough)
							break;
					}
				}
			}
			return (resultList);
		}

		public int GetBreakpointsCount(BreakpointKind kind)
		{
			int result;
			// Read without taking _sync; a kind never counted reports 0.
			return (_counters.TryGetValue(kind, out result) ? result : 0);
		}
		#endregion

		#region Events

		public event EventHandler<EventArgs<IBreakpoint>> BreakpointAdded;
		public event EventHandler<EventArgs<IBreakpoint>> BreakpointRemoved;
		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>> StatusChanged;
		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>> EnabledChanged;
		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>> LocationChanged;

		#endregion

		#region IService Members

		public void Load()
		{
			SetLoaded(true);
		}

		public void Unload()
		{
			SetLoaded(false);

			// take disconnecting from session
			foreach (BreakpointCharacteristics bp in _breakpoints.ToArray())
			{
				SetEnabled(bp, false);
			}
			ResetCounters();
		}

		#endregion

		#region IPersistLayout, IPersistProjectOptions Members
		/// <summary>
		/// Expects the reader on the Breakpoints start element and requires every child to be a
		/// Breakpoint element; reading stops at the end tag, which must be Breakpoints.
		/// </summary>
		private void ReadBreakpoints(XmlTextReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					XmlHelper.CheckTag(reader, "Breakpoints", true);
					break;
				}

				XmlHelper.CheckTag(reader, "Breakpoint", false);
				string docMoniker = reader.GetAttribute("Moniker");
				string line = reader.GetAttribute("Line");
				string column = reader.GetAttribute("Character");
				string enabled = reader.GetAttribute("Enabled");
				string editorFactoryId = reader.GetAttribute("EditorFactory");
				if (!reader.IsEmptyElement)
				{
					reader.ReadEndElement();
					XmlHelper.CheckTag(reader, "Breakpoint", true);
				}

				// Entries missing the moniker, line, character or enabled attribute are skipped
				// silently. EditorFactory is not checked here, but a missing value makes new Guid
				// throw, so that entry is traced and skipped.
				if (!string.IsNullOrEmpty(docMoniker) && !string.IsNullOrEmpty(line)
						&& !string.IsNullOrEmpty(column) && !string.IsNullOrEmpty(enabled))
				{
					BreakpointLocation location;
					bool en;
					Guid factoryId;
					int l;
					int c;

					try
					{
						l = int.Parse(line);
						c = int.Parse(column);
						en = bool.Parse(enabled);
						factoryId = new Guid(editorFactoryId);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(new Exception("Failed to convert value from string to native type.", ex));
						continue;
					}

					// Character becomes X and Line becomes Y, mirroring SaveProjectOptions;
					// Line="12" Character="4" gives Rectangle(4, 12, 0, 0).
					location = new BreakpointLocation(factoryId, docMoniker, new Rectangle(c, l, 0, 0));
					// Restored entries are always General and Inactive, keep the saved enabled
					// flag, and each still fires BreakpointAdded; _sync is not taken here.
					InternalAddBreakpoint(location, BreakpointKind.General, BreakpointStatus.Inactive, en);
				}
			}
		}

		public bool LoadProjectOptions(XmlTextReader reader)
		{
			// hack: always reset counters to avoid double logging of breakpoints
			ResetCounters();

			if (reader.Name == "Breakpoints")
			{
				ReadBreakpoints(reader);
			}
			else
			{
				// When the reader is not already on Breakpoints, sibling nodes are scanned until
				// an end element, reading only a non-empty Breakpoints element. Loading always
				// reports success.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement)
						break;

					if (reader.Name == "Breakpoints" && !reader.IsEmptyElement)
					{
						ReadBreakpoints(reader);
					}
				}
			}
			return (true);
		}

		public bool SaveProjectOptions(XmlTextWriter writer)
		{
			// Returns false and writes nothing when the list is empty; otherwise every breakpoint
			// of any kind is written.
			if (_breakpoints.Count == 0)
				return false;

			writer.WriteStartElement("Breakpoints");

			foreach (BreakpointCharacteristics bp in _breakpoints)
			{
				writer.WriteStartElement("Breakpoint");
				writer.WriteAttributeString("Moniker", bp.GetDocumentMoniker());
				writer.WriteAttributeString("Line", bp.GetSpan().Y.ToString());
				writer.WriteAttributeString("Character", bp.GetSpan().X.ToString());
				writer.WriteAttributeString("Enabled", bp.Enabled.ToString());
				// Format "B" writes the GUID in braces, which new Guid(string) accepts when
				// ReadBreakpoints loads it back.
				writer.WriteAttributeString("EditorFactory", bp.GetEditorFactoryId().ToString("B"));
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			return true;
		}
		#endregion
	}
}
