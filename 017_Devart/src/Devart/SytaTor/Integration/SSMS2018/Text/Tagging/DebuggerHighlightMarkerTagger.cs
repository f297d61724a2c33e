/*
 * Produces the debugger highlight markers for one SQL view and buffer: the top call-stack frame,
 * the selected frame if it differs, and each breakpoint in the document. The tags are computed
 * from the call stack and breakpoint managers every time the view asks. The constructor subscribes
 * to frame and breakpoint events, whose handlers call RebuildTags. Dispose removes those
 * subscriptions, so the shared managers stop holding and calling this tagger.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Integration.Text;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
	public class DebuggerHighlightMarkerTagger : ViewerTagger<DebuggerHighlightMarkerTag>
	{
		private readonly ICallStackManager callStackManager;

		private readonly IBreakpointManager breakpointManager;

		public DebuggerHighlightMarkerTagger(ITextView view, ITextBuffer buffer)
			: base(view, buffer)
		{
			callStackManager = ServiceManager.GetService<ICallStackManager>();
			breakpointManager = ServiceManager.GetService<IBreakpointManager>();
			callStackManager.CurrentFrameChanged += OnCurrentFrameChanged;
			breakpointManager.BreakpointAdded += OnBreakpointAddedOrRemoved;
			breakpointManager.BreakpointRemoved += OnBreakpointAddedOrRemoved;
			breakpointManager.StatusChanged += OnBreakpointStatusChanged;
			breakpointManager.EnabledChanged += OnBreakpointEnabledChanged;
			breakpointManager.LocationChanged += OnBreakpointLocationChanged;
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			if (isDisposing)
			{
				callStackManager.CurrentFrameChanged -= OnCurrentFrameChanged;
				breakpointManager.BreakpointAdded -= OnBreakpointAddedOrRemoved;
				breakpointManager.BreakpointRemoved -= OnBreakpointAddedOrRemoved;
				breakpointManager.StatusChanged -= OnBreakpointStatusChanged;
				breakpointManager.EnabledChanged -= OnBreakpointEnabledChanged;
				breakpointManager.LocationChanged -= OnBreakpointLocationChanged;
			}
		}

		/// <summary>
		/// The requested spans are not used, and tags for the whole document are returned. Nothing
		/// is yielded when the buffer has no AddInDocument or its active editor is not an
		/// ICodeEditor.
		/// </summary>
		protected override IEnumerable<ITagSpan<DebuggerHighlightMarkerTag>> DoGetTags(NormalizedSnapshotSpanCollection spans)
		{
			if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document))
			{
				ITextEditor activeTextEditor = document.ActiveTextEditor;
				ICodeEditor codeEditor;
				if ((codeEditor = activeTextEditor as ICodeEditor) != null)
				{
					IList<IStackFrame> callStack = callStackManager.CallStack;
					IStackFrame currentFrame = callStackManager.CurrentFrame;
					Point? currentFrameLocation = null;
					Point? topFrameLocation = null;
					// Frame markers need a non-empty call stack and a selected frame. The top
					// frame is the first entry.
					if (callStack != null && callStack.Count > 0 && currentFrame != null)
					{
						IStackFrame topFrame = callStack[0];
						if (topFrame.DocumentContext.Document == document.Moniker)
						{
							topFrameLocation = topFrame.DocumentContext.StatementRange.Location;
							// The statement range is widened to the editor's valid breakpoint span
							// when one exists; see GetStatementSpan.
							yield return new TagSpan<DebuggerHighlightMarkerTag>(Buffer.CurrentSnapshot.GetSnapshotSpan(GetStatementSpan(codeEditor, document, topFrame.DocumentContext.StatementRange)), new DebuggerHighlightMarkerTag(TextMarkerType.TopStackFrame));
						}
						// This is a reference comparison. When the selected frame is the top
						// frame, it is highlighted only once, as TopStackFrame.
						if (currentFrame != topFrame && currentFrame.DocumentContext.Document == document.Moniker)
						{
							currentFrameLocation = currentFrame.DocumentContext.StatementRange.Location;
							yield return new TagSpan<DebuggerHighlightMarkerTag>(Buffer.CurrentSnapshot.GetSnapshotSpan(GetStatementSpan(codeEditor, document, currentFrame.DocumentContext.StatementRange)), new DebuggerHighlightMarkerTag(TextMarkerType.CurrentStackFrame));
						}
					}
					IList<IBreakpoint> breakpoints = breakpointManager.GetBreakpoints(document.Moniker);
					// A breakpoint that starts at a highlighted frame's location is skipped, so
					// the frame marker replaces it. A location stays null when its frame is not in
					// this document, and null never equals a location, so nothing is skipped for
					// that frame.
					foreach (IBreakpoint breakpoint in breakpoints)
					{
						Rectangle span = breakpoint.GetSpan();
						if (currentFrameLocation == span.Location)
						{
							continue;
						}
						if (topFrameLocation != span.Location)
						{
							// Disabled takes precedence over status, so a disabled breakpoint with
							// Error status still gets DisabledBreakpoint. Any other status keeps
							// the plain Breakpoint type.
							TextMarkerType type = TextMarkerType.Breakpoint;
							if (!breakpoint.Enabled)
							{
								type = TextMarkerType.DisabledBreakpoint;
							}
							else if (breakpoint.Status == BreakpointStatus.Warning)
							{
								type = TextMarkerType.WarningBreakpoint;
							}
							else if (breakpoint.Status == BreakpointStatus.Error)
							{
								type = TextMarkerType.ErrorBreakpoint;
							}
							yield return new TagSpan<DebuggerHighlightMarkerTag>(Buffer.CurrentSnapshot.GetSnapshotSpan(span), new DebuggerHighlightMarkerTag(type));
						}
					}
				}
			}
		}

		/// <summary>
		/// Frame changes always trigger a rebuild, because they can move a highlight into or out of
		/// this document.
		/// </summary>
		private void OnCurrentFrameChanged(object sender, EventArgs e)
		{
			RebuildTags();
		}

		/// <summary>
		/// Breakpoint events trigger a rebuild only when the breakpoint belongs to this buffer's
		/// document. Buffers without an AddInDocument ignore them.
		/// </summary>
		private void OnBreakpointAddedOrRemoved(object sender, EventArgs<IBreakpoint> e)
		{
			if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document) && e.Value.GetDocumentMoniker() == document.Moniker)
			{
				RebuildTags();
			}
		}

		private void OnBreakpointLocationChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointLocation> e)
		{
			if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document) && e.Item.GetDocumentMoniker() == document.Moniker)
			{
				RebuildTags();
			}
		}

		private void OnBreakpointEnabledChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> e)
		{
			if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document) && e.Item.GetDocumentMoniker() == document.Moniker)
			{
				RebuildTags();
			}
		}

		private void OnBreakpointStatusChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> e)
		{
			if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document) && e.Item.GetDocumentMoniker() == document.Moniker)
			{
				RebuildTags();
			}
		}

		/// <summary>
		/// Falls back to the raw statement range when the editor reports no valid breakpoint span
		/// at its start.
		/// </summary>
		private static Rectangle GetStatementSpan(ICodeEditor codeEditor, AddInDocument document, Rectangle range)
		{
			return codeEditor.GetValidBreakpointSpan(ServiceManager.GetContainer(document.Provider), range.Location)?.ToRect() ?? range;
		}
	}
}
