/*
 * Keeps breakpoint markers in code editors and the debugger's breakpoint list in step with each
 * other, and draws execution-position markers for the current call stack frames. Document, window,
 * breakpoint, call-stack and debugger events come in through SubscribeEvents; text-marker events
 * from each registered editor come in through SubscribeEditorEvents. A marker the user adds
 * becomes a breakpoint, and a breakpoint added elsewhere becomes a marker. The two dictionaries
 * markerBreakpoints and breakpointMarkers link each pair in both directions. Most handlers run
 * their changes through SytaTorUtils.DoOnce with the one shared isUpdating flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.UI;

using Devart.Shell.Common;

using Devart.SytaTor;
using Devart.SytaTor.Debugger;


namespace Devart.SytaTor.Debugger
{
	internal class DebugMarkerManager : IDisposable
	{
		/// <summary>
		/// Services are fetched once in the constructor and used for the object's whole lifetime.
		/// </summary>
		private IDebuggerService debuggerService;
		private IBreakpointManager breakpointManager;
		private ICallStackManager callStackManager;
		private bool isUpdating;

		/// <summary>
		/// Only documents in this map have their editor's marker events subscribed, and only they
		/// can take new breakpoint markers.
		/// </summary>
		private Dictionary<IDebugDocument /* debug document to editor pair */, ITextEditor> editors = new Dictionary<IDebugDocument, ITextEditor>();
		/// <summary>
		/// Inverse of breakpointMarkers; LinkMarker and RemoveBreakpointMarker always update both
		/// maps together.
		/// </summary>
		private Dictionary<ITextMarker, IBreakpoint> markerBreakpoints = new Dictionary<ITextMarker, IBreakpoint>();
		private Dictionary<IBreakpoint, ITextMarker> breakpointMarkers = new Dictionary<IBreakpoint, ITextMarker>();

		/// <summary>
		/// Current-position and side markers per document, so they can be deleted when the frame
		/// changes, the document closes or debugging ends.
		/// </summary>
		private Dictionary<IDocument, List<ITextMarker>> positionMarkers = new Dictionary<IDocument, List<ITextMarker>>();

		/// <summary>
		/// Set in OnTextMarkerAdding and read with .Value in CreateLocation during the following
		/// TextMarkerAdded, so the adding event must run first; if it is null at that point, .Value
		/// throws InvalidOperationException.
		/// </summary>
		private Rectangle? validatedSpan;

		public DebugMarkerManager()
		{
			debuggerService = ServiceManager.GetService<IDebuggerService>();
			breakpointManager = ServiceManager.GetService<IBreakpointManager>();
			callStackManager = ServiceManager.GetService<ICallStackManager>();

			// Subscribing before the loop means a document added later is caught by
			// OnDocumentAdded, while documents that are already open are registered here.
			SubscribeEvents(true);

			foreach (IDocument doc in ServiceManager.Documents)
			{
				RegisterDocument(doc);
			}
		}

		#region Manage handlers

		private void SubscribeEvents(bool subscribe)
		{
			// During shell unload nothing is subscribed or unsubscribed, so a Dispose in that
			// state leaves these service handlers attached.
			if (ServiceManager.IsUnloading)
				return;

			IDocumentService documentService = Devart.Shell.ServiceManager.Documents;
			IWindowService windowService = Devart.Shell.ServiceManager.Windows;

			if (subscribe)
			{
				documentService.DocumentAdded += new DocumentEventHandler(OnDocumentAdded);
				documentService.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
				documentService.DocumentReloaded += new DocumentEventHandler(OnDocumentReloaded);
				documentService.ActiveDocumentChanged += new EventHandler(OnActiveDocumentChanged);

				breakpointManager.BreakpointAdded += new EventHandler<EventArgs<IBreakpoint>>(OnBreakpointAdded);
				breakpointManager.BreakpointRemoved += new EventHandler<EventArgs<IBreakpoint>>(OnBreakpointRemoved);
				breakpointManager.EnabledChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>>(OnBreakpointEnabledChanged);
				breakpointManager.LocationChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>>(OnBreakpointLocationChanged);
				breakpointManager.StatusChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint,
													BreakpointStatus>>(OnBreakpointStatusChanged);

				callStackManager.CurrentFrameChanged += new EventHandler<FrameChangedEventArgs>(OnCurrentFrameChanged);

				windowService.WindowCreated += new WindowEventHandler(OnWindowCreated);
				debuggerService.AfterTerminate += new EventHandler(OnAfterTerminate);
			}
			else
			{
				// Removing a freshly created delegate works because delegate equality compares the
				// target object and method, not the delegate instance.
				documentService.DocumentAdded -= new DocumentEventHandler(OnDocumentAdded);
				documentService.DocumentClosed -= new DocumentEventHandler(OnDocumentClosed);
				documentService.DocumentReloaded -= new DocumentEventHandler(OnDocumentReloaded);
				documentService.ActiveDocumentChanged -= new EventHandler(OnActiveDocumentChanged);

				breakpointManager.BreakpointAdded -= new EventHandler<EventArgs<IBreakpoint>>(OnBreakpointAdded);
				breakpointManager.BreakpointRemoved -= new EventHandler<EventArgs<IBreakpoint>>(OnBreakpointRemoved);
				breakpointManager.EnabledChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>>(OnBreakpointEnabledChanged);
				breakpointManager.LocationChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>>(OnBreakpointLocationChanged);
				breakpointManager.StatusChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>>(OnBreakpointStatusChanged);

				callStackManager.CurrentFrameChanged -= new EventHandler<FrameChangedEventArgs>(OnCurrentFrameChanged);

				windowService.WindowCreated -= new WindowEventHandler(OnWindowCreated);
				debuggerService.AfterTerminate -= new EventHandler(OnAfterTerminate);
			}
		}

		private void SubscribeEditorEvents(ITextEditor editor, bool subscribe)
		{
			Guard.ArgumentNotNull(editor, "editor");

			if (subscribe)
			{
				editor.Markers.TextMarkerAdded += new EventHandler<TextMarkerEventArgs>(OnTextMarkerAdded);
				editor.Markers.TextMarkerAdding += new EventHandler<TextMarkerEventArgs>(OnTextMarkerAdding);
				editor.Markers.TextMarkerChanged += new EventHandler<TextMarkerEventArgs>(OnTextMarkerChanged);
				editor.Markers.TextMarkerDeleted += new EventHandler<TextMarkerEventArgs>(OnTextMarkerDeleted);
			}
			else
			{
				editor.Markers.TextMarkerAdded -= new EventHandler<TextMarkerEventArgs>(OnTextMarkerAdded);
				editor.Markers.TextMarkerAdding -= new EventHandler<TextMarkerEventArgs>(OnTextMarkerAdding);
				editor.Markers.TextMarkerChanged -= new EventHandler<TextMarkerEventArgs>(OnTextMarkerChanged);
				editor.Markers.TextMarkerDeleted -= new EventHandler<TextMarkerEventArgs>(OnTextMarkerDeleted);
			} 

		}

		#endregion

		private void RegisterDocument(IDocument document)
		{
			ITextEditor editor = DebugUtils.GetEditor(document);
			if (editor != null)
			{
				// The cast requires every document that has an editor to be an IDebugDocument; any
				// other type throws InvalidCastException here.
				editors[(IDebugDocument)document] = editor;
				SubscribeEditorEvents(editor, true);
			}
		}

		#region Manage markers, breakpoints

		/// <summary>
		/// Worked cases: a disabled breakpoint is always BreakpointDisabled; an enabled one while
		/// not debugging is BreakpointActive; while debugging, Threatened gives
		/// BreakpointMayNeverBeHit, Bound gives BreakpointHit, and any other status stays
		/// BreakpointActive.
		/// </summary>
		private TextMarkerType GetMarkerType(IBreakpoint breakpoint)
		{
			TextMarkerType mt = TextMarkerType.BreakpointActive;

			if (!breakpoint.Enabled)
			{
				mt = TextMarkerType.BreakpointDisabled;
			}
			else if (debuggerService.IsDebugging())
			{
				if (breakpoint.Status == BreakpointStatus.Threatened)
				{
					mt = TextMarkerType.BreakpointMayNeverBeHit;
				}
				else if (breakpoint.Status == BreakpointStatus.Bound)
				{
					mt = TextMarkerType.BreakpointHit;
				}
			}
			return mt;
		}


		private void LinkMarker(ITextMarker marker, IBreakpoint breakpoint)
		{
			markerBreakpoints[marker] = breakpoint;
			breakpointMarkers[breakpoint] = marker;
		}

		/// <summary>
		/// A breakpoint that already has a marker is skipped, so calling this again, as
		/// OnDocumentReloaded does, adds no duplicate.
		/// </summary>
		private void AddBreakpointMarker(ITextEditor editor, IBreakpoint breakpoint)
		{
			ITextMarker m;
			if (!breakpointMarkers.TryGetValue(breakpoint, out m))
			{
				TextMarkerType mt = GetMarkerType(breakpoint);
				// The marker is zero-width: start and end are both the breakpoint span's Location.
				m = editor.Markers.Add(mt, new TextSpan(breakpoint.GetSpan().Location, breakpoint.GetSpan().Location));
				// If the editor refuses the marker, nothing is linked and the breakpoint stays
				// without a marker.
				if (m != null)
				{
					LinkMarker(m, breakpoint);
				}
			}
		}


		private BreakpointLocation CreateLocation(ITextEditor editor, ITextMarker marker)
		{
			Rectangle textSpan = marker.TextSpan.ToRect();
			IDocument document = editor.Document;
			// The location joins the span checked in OnTextMarkerAdding with the marker's own
			// span, both as rectangles.
			return new BreakpointLocation(document.EditorFactoryId, document.Moniker, validatedSpan.Value, textSpan);
		}

		private void AddBreakpointFromMarker(ITextEditor editor, ITextMarker marker)
		{
			IBreakpoint m;
			if (!markerBreakpoints.TryGetValue(marker, out m))
			{
				// A new breakpoint starts Bound while debugging and NotBound otherwise.
				m = breakpointManager.AddBreakpoint(CreateLocation(editor, marker), BreakpointKind.General, debuggerService.IsDebugging() ? BreakpointStatus.Bound : BreakpointStatus.NotBound);
				// The type is recomputed from the new breakpoint; while debugging, an enabled
				// Bound breakpoint turns the marker into BreakpointHit.
				marker.MarkerType = GetMarkerType(m);

				LinkMarker(marker, m);
			}
		}


		private void UpdateMarkerType(IBreakpoint breakpoint)
		{
			ITextMarker marker;
			if (breakpointMarkers.TryGetValue(breakpoint, out marker))
			{
				marker.MarkerType = GetMarkerType(breakpoint);
			}
		}


		private void RemoveBreakpointMarker(IBreakpoint breakpoint)
		{
			ITextMarker marker = null;
			if (breakpointMarkers.TryGetValue(breakpoint, out marker))
			{
				breakpointMarkers.Remove(breakpoint);
				markerBreakpoints.Remove(marker);
				// Both map entries go before Delete, so a TextMarkerDeleted raised for this marker
				// no longer finds a linked breakpoint.
				marker.Delete();
			}
		}


		private IBreakpoint RemoveMarkerBreakpoint(ITextMarker marker)
		{
			IBreakpoint m = null;
			if (markerBreakpoints.TryGetValue(marker, out m))
			{
				RemoveBreakpointMarker(m);
			}
			return m;
		}


		/// <summary>
		/// Returns null when the breakpoint's document is not open, is not an IDebugDocument or was
		/// never registered.
		/// </summary>
		private ITextEditor FindEditor(IBreakpoint breakpoint)
		{
			IDebugDocument document = Devart.Shell.ServiceManager.Documents.FindDocument(breakpoint.GetDocumentMoniker()) as IDebugDocument;
			ITextEditor editor = null;
			if (document != null)
			{
				editors.TryGetValue(document, out editor);
			}
			return editor;
		}


		/// <summary>
		/// Assigning the span to the marker is a side effect that stays even when the check fails.
		/// </summary>
		private bool IsValidSpan(ICodeEditor editor, ITextMarker marker, TextSpan span)
		{
			marker.TextSpan = span;

			return CodeEditorExtentions.GetValidBreakpointSpan(editor, editor.Source.Container, marker.TextSpan.Start, true) != null;
		}

		/// <summary>
		/// Allowed only for a registered debug document and a marker not yet linked to a
		/// breakpoint; the out document is set whenever the editor's document is an IDebugDocument.
		/// </summary>
		private bool CanAddBreakpoint(ITextEditor editor, ITextMarker marker, out IDebugDocument document)
		{
			document = null;
			if (editor != null)
			{
				if ((document = editor.Document as IDebugDocument) != null && editors.ContainsKey(document))
				{
					return !markerBreakpoints.ContainsKey(marker);
				}
			}
			return false;
		}

		/// <summary>
		/// The cast throws if the editor is not an ICodeEditor; the helper resolved from the source
		/// container may adjust span in place.
		/// </summary>
		private bool ValidateBreakpoint(ITextEditor editor, ref TextSpan span)
		{
			ICodeEditor el = (ICodeEditor)editor;
			return el.Source.Container.Resolve<IBreakpointSourceHelper>().ValidateBreakpoint(el, ref span);
		}
		#endregion

		#region Handlers

		private void OnAfterTerminate(object sender, EventArgs args)
		{
			ClearAllPositionMarkers();
		}

		private void OnDocumentAdded(IDocument document)
		{
			RegisterDocument(document);
		}

		/// <summary>
		/// Closing a registered debug document removes every breakpoint with its moniker from the
		/// breakpoint manager, then detaches and forgets its editor.
		/// </summary>
		private void OnDocumentClosed(IDocument document)
		{
			ClearPositionMarkers(document);
			IDebugDocument doc = document as IDebugDocument;
			ITextEditor editor;
			if (doc != null && editors.TryGetValue(doc, out editor))
			{
				breakpointManager.RemoveBreakpoints(document.Moniker);
				SubscribeEditorEvents(editor, false);
				editors.Remove(doc);
			}
		}

		/// <summary>
		/// After a reload, markers are recreated for every breakpoint with the document's moniker;
		/// AddBreakpointMarker skips any that are still linked.
		/// </summary>
		private void OnDocumentReloaded(IDocument document)
		{
			if (document as IDebugDocument != null)
			{
				ITextEditor editor = null;
				if (editors.TryGetValue(document as IDebugDocument, out editor))
				{
					SytaTorUtils.DoOnce(ref isUpdating, () =>
					{
							foreach (IBreakpoint b in breakpointManager.GetBreakpoints(document.Moniker))
							{
								AddBreakpointMarker(editor, b);
							}
					});
				}
			}
		}

		private void OnActiveDocumentChanged(object sender, EventArgs args)
		{
			IDebugDocument activeDocument = Devart.Shell.ServiceManager.Documents.ActiveDocument as IDebugDocument;
			ITextEditor editor;
			// Registers an active debug document that is not yet in editors.
			if (activeDocument != null && !editors.TryGetValue(activeDocument, out editor))
			{
				RegisterDocument(activeDocument);
			}
		}

		private void OnBreakpointAdded(object sender, EventArgs<IBreakpoint> args)
		{
			SytaTorUtils.DoOnce(ref isUpdating, () =>
			{
					IBreakpoint b = args.Value;

					ITextEditor editor = FindEditor(b);
					// Only general breakpoints get markers, and only in documents whose editor is
					// registered.
					if (editor != null && b.IsGeneral())
					{
						AddBreakpointMarker(editor, b);
					}
			});
		}

		private void OnBreakpointRemoved(object sender, EventArgs<IBreakpoint> args)
		{
			IBreakpoint b = args.Value;
			if (b.IsGeneral())
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						RemoveBreakpointMarker(b);
				});
			}
		}

		private void OnBreakpointEnabledChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> args)
		{
			if (args.Item.IsGeneral())
			{
				UpdateMarkerType(args.Item);
			}
		}

		private void OnBreakpointLocationChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointLocation> args)
		{
			if (args.Item.IsGeneral())
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						IBreakpoint b = args.Item;
						// The old marker is dropped and a new one is made at the new location; if
						// that document is not open, the breakpoint is left without a marker.
						RemoveBreakpointMarker(b);

						ITextEditor editor = FindEditor(b);

						if (editor != null)
						{
							AddBreakpointMarker(editor, b);
						}
				});
			}
		}

		private void OnBreakpointStatusChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> args)
		{
			if (args.Item.IsGeneral())
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						UpdateMarkerType(args.Item);
				});
			}
		}

		/// <summary>
		/// These four types are exactly the ones GetMarkerType can return.
		/// </summary>
		private bool IsBreakpointMarker(ITextMarker marker)
		{
			return marker.MarkerType.IsOneOf(TextMarkerType.BreakpointActive, 
										TextMarkerType.BreakpointHit, 
										TextMarkerType.BreakpointDisabled, 
										TextMarkerType.BreakpointMayNeverBeHit);
		}

		private void OnTextMarkerAdded(object sender, TextMarkerEventArgs args)
		{
			if (IsBreakpointMarker(args.TextMarker))
			{
				ITextEditor editor = sender as ITextEditor;
				if (sender != null)
				{
					SytaTorUtils.DoOnce(ref isUpdating, () =>
					{
							AddBreakpointFromMarker(editor, args.TextMarker);
					});
				}
			}
		}

		/// <summary>
		/// Runs before a marker is inserted: the span is validated through the breakpoint helper,
		/// whose result is not used, and kept in validatedSpan for the matching TextMarkerAdded.
		/// </summary>
		private void OnTextMarkerAdding(object sender, TextMarkerEventArgs args)
		{
			ITextMarker m = args.TextMarker;
			ICodeEditor area5 = sender as ICodeEditor;

			if (IsBreakpointMarker(m))
			{
				IDebugDocument document;
				TextSpan span = new TextSpan(m.TextSpan.Start, m.TextSpan.End);
				ValidateBreakpoint(area5, ref span);

				validatedSpan = span.ToRect();

				// IsValidSpan runs only when CanAddBreakpoint succeeds, because && short-circuits.
				if (CanAddBreakpoint(area5, m, out document) && IsValidSpan(area5, m, span))
				{
					ServiceManager.StatusBar.SetText(Devart.Shell.GlossaryRes.Ready);
					return;
				}
				// Rejection clears the handoff span and cancels the insertion, so no
				// TextMarkerAdded should follow for this marker.
				validatedSpan = null;
				args.Cancel = true;
				ServiceManager.StatusBar.SetText(DbErrorsRes.InvalidBreakpoint, true);
			}
		}

		private void OnTextMarkerChanged(object sender, TextMarkerEventArgs args)
		{
			if (IsBreakpointMarker(args.TextMarker))
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						IBreakpoint magicBreakpoint;
						if (markerBreakpoints.TryGetValue(args.TextMarker, out magicBreakpoint))
						{
							// The moved marker's span becomes the breakpoint's new location, with
							// the same document moniker as before.
							magicBreakpoint.SetLocation(magicBreakpoint.GetDocumentMoniker(), args.TextMarker.TextSpan.ToRect());
						}
				});
			}
		}

		private void OnTextMarkerDeleted(object sender, TextMarkerEventArgs args)
		{
			if (IsBreakpointMarker(args.TextMarker))
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						// The link is removed first, then the breakpoint itself is removed from
						// the manager.
						IBreakpoint internalBreakpoint = RemoveMarkerBreakpoint(args.TextMarker);
						if (internalBreakpoint != null)
						{
							breakpointManager.RemoveBreakpoint(internalBreakpoint);
						}
				});
			}
			else if (args.TextMarker.MarkerType.IsOneOf(TextMarkerType.CurrentPosition, TextMarkerType.CurrentSideT))
			{
				SytaTorUtils.DoOnce(ref isUpdating, () =>
				{
						ITextEditor editor = sender as ITextEditor;
						List<ITextMarker> markers;
						// A position marker deleted in the editor is dropped from the list kept
						// for its document.
						if (editor != null && positionMarkers.TryGetValue(editor.Document, out markers))
						{
							markers.Remove(args.TextMarker);
						}
				});
			}
		}
		#endregion

		private void ClearPositionMarkers(IDocument document)
		{
			List<ITextMarker> markers;
			if (positionMarkers.TryGetValue(document, out markers))
			{
				// Iterating backwards keeps RemoveAt from shifting entries that have not been
				// visited yet; the document's entry is dropped once its list is empty.
				for (int i = markers.Count - 1; i >= 0; i--)
				{
					SytaTorUtils.DoOnce(ref isUpdating, () =>
					{
							markers[i].Delete();
							markers.RemoveAt(i);
							if (markers.Count == 0)
							{
								positionMarkers.Remove(document);
							}
					});
				}
			}
		}

		private void ClearAllPositionMarkers()
		{
			// The keys are copied because ClearPositionMarkers removes dictionary entries, and
			// changing a Dictionary while enumerating it throws.
			foreach (IDocument d in new List<IDocument>(positionMarkers.Keys))
			{
				ClearPositionMarkers(d);
			}
		}

		private void AddPositionMarker(IDocument document, TextMarkerType markerType, Rectangle range)
		{
			// Only the document's "Code" view is used; if there is no such view or its control is
			// not an ITextEditor, no marker is added.
			IDocumentView view = document.Views["Code"];
			ITextEditor editor = view != null ? view.Control as ITextEditor : null;
			if (editor != null)
			{
				TextSpan span = TextSpan.FromRectangle(range);

				ValidateBreakpoint(editor, ref span);

				ITextMarker marker = editor.Markers.Add(markerType, span);
				if (marker != null)
				{
					// The caret moves to the start of the new marker, which brings the execution
					// point into view.
					editor.CaretPosition = marker.TextSpan.Start;

					List<ITextMarker> markers;
					if (!positionMarkers.TryGetValue(document, out markers))
					{
						positionMarkers[document] = markers = new List<ITextMarker>();
					}
					markers.Add(marker);
				}
			}
		}

		/// <summary>
		/// Worked case: with a three-frame stack where the user selected frame 2, stack[0] gets
		/// CurrentPosition in its own document and frame 2 gets CurrentSideT if it is in this
		/// document. When the top frame is the one selected, only CurrentPosition is drawn.
		/// </summary>
		private void ShowPositionMarkers(IDocument document)
		{
			if (document == null)
				return;

			IStackFrame frame = callStackManager.CurrentFrame;
			IList<IStackFrame> stack = callStackManager.CallStack;

			if (frame != null && stack != null && stack.Count > 0)
			{
				IStackFrame frame1 = stack[0];

				if (frame1.DocumentContext.Document == document.Moniker)
				{
					AddPositionMarker(document, TextMarkerType.CurrentPosition, frame1.DocumentContext.StatementRange);
				}
				if (frame != frame1 && frame.DocumentContext.Document == document.Moniker)
				{
					AddPositionMarker(document, TextMarkerType.CurrentSideT, frame.DocumentContext.StatementRange);
				}
			}
		}

		private void ShowCurrentPositions()
		{
			IStackFrame frame = callStackManager.CurrentFrame;
			IList<IStackFrame> stack = callStackManager.CallStack;

			if (frame != null && stack != null && stack.Count > 0)
			{
				IStackFrame frame1 = stack[0];

				IDocument doc = Devart.Shell.ServiceManager.Documents.FindDocument(frame1.DocumentContext.Document);
				ShowPositionMarkers(doc);

				// When both frames share a document, the single ShowPositionMarkers call above has
				// already drawn both markers, so the second call is skipped.
				if (frame1.DocumentContext.Document != frame.DocumentContext.Document)
				{
					doc = Devart.Shell.ServiceManager.Documents.FindDocument(frame.DocumentContext.Document);
					ShowPositionMarkers(doc);
				}
			}
		}

		private void OnCurrentFrameChanged(object sender, FrameChangedEventArgs args)
		{
			// Old position markers are always cleared first; new ones are drawn only when there is
			// a new frame.
			ClearAllPositionMarkers();
			if (args.NewFrame != null)
			{
				ShowCurrentPositions();
			}
		}

		private void OnWindowCreated(IWindow window)
		{
			IDocumentWindow documentWindow = window as IDocumentWindow;
			if (documentWindow != null)
			{
				// A newly created document window gets markers for any current frame that lies in
				// its document.
				ShowPositionMarkers(documentWindow.Document);
			}
		}
		
		public void Dispose()
		{
			SubscribeEvents(false);
			ClearAllPositionMarkers();
            foreach (var v in editors)
			{
				SubscribeEditorEvents(v.Value, false);
			}

			// The keys are copied because RemoveBreakpointMarker changes breakpointMarkers while
			// the loop runs; this deletes the markers but leaves the breakpoints in the manager.
			foreach (var v in new List<IBreakpoint>(breakpointMarkers.Keys))
			{
				RemoveBreakpointMarker(v);
			}
			editors.Clear();
			markerBreakpoints.Clear();
			breakpointMarkers.Clear();
			positionMarkers.Clear();
		}
	}
}
