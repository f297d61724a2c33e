/*
 * Extension methods that toggle breakpoint markers in a code editor at a clicked point.
 * AddRemoveBreakpoint first tries to delete breakpoint markers on the line. Only when none is
 * removed does it ask GetValidBreakpointSpan for a span, and then places a new Breakpoint marker
 * there. GetValidBreakpointSpan checks the position with the resolved IBreakpointSourceHelper and,
 * optionally, the debugger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Devart.Shell.Debugger;

namespace Devart.Shell.Common
{
	public static class CodeEditorExtentions
	{
		public static void AddRemoveBreakpoint(this ICodeEditor editor, IIocContainer container, Point position)
		{
			AddRemoveBreakpoint(editor, container, position, false);
		}

		public static void AddRemoveBreakpoint(this ICodeEditor editor, IIocContainer container, Point position, bool forceRemove)
		{
			List<ITextMarker> bpMarkers = GetLineBPMarkers(editor, position.Y);

			TextSpan span = new TextSpan(position, position);

			IBreakpointSourceHelper helper = container.Resolve<IBreakpointSourceHelper>();

			#region Set or Remove Breakpoint
			// When forceRemove is set but the line has no breakpoint markers, control falls
			// through to the add path below.
			if (forceRemove)
			{
				if (bpMarkers != null && bpMarkers.Count > 0)
				{
					//remove bp
					RemoveBP2(bpMarkers, bp => bp.TextSpan.Start.Y == position.Y);
					return;
				}
			}
			else
			{
				if (helper.ValidateBreakpoint(editor, ref span))
				{
					// Clicking inside an existing breakpoint's span toggles it off: every
					// collected marker whose span holds the validated start is deleted.
					if (TryRemoveBps(span.Start, bpMarkers))
					{
						return;
					}
				}
			}

			#endregion

			span = GetValidBreakpointSpan(editor, container, position, true);
			if (span == null)
			{
				return;
			}
			if (ExistsAnyBreakpoint(editor, span.Start))
			{
				return;
			}
			// If the editor refuses the new marker, every breakpoint marker collected on the line
			// at the start of this call is deleted.
			if (editor.Markers.Add(TextMarkerType.Breakpoint, span) == null)
			{
				//remove all bps at this line
				RemoveBP(bpMarkers);
			}
		}

		public static TextSpan GetValidBreakpointSpan(this ICodeEditor codeEditor, IIocContainer container, Point position, bool consultDebugger = true)
		{
			TextSpan span = new TextSpan(position, position);

			IBreakpointSourceHelper helper = container.Resolve<IBreakpointSourceHelper>();

			bool isValidBp = helper.ValidateBreakpoint(codeEditor, ref span); //validate position

			// The debugger may move the position. When it does, the span collapses to the new
			// point and is validated again; null is returned if either check fails.
			if (isValidBp & consultDebugger)
			{
				Point point = ServiceManager.Debugger.ValidateBreakpointPosition(span.Start, codeEditor.Document.Moniker);
				if (span.Start != point)
				{
					span.Start = span.End = point;
					isValidBp = helper.ValidateBreakpoint(codeEditor, ref span); //validate position
				}
			}

			if (!isValidBp)
			{
				return null;
			}

			return span;
		}

		private static void RemoveBP(List<ITextMarker> bpMarkers)
		{
			RemoveBP2(bpMarkers, bp => true);
		}

		/// <summary>
		/// Deletes the first marker that matches func and each later marker in the list with the
		/// same start and end. Markers listed before the match are left alone.
		/// </summary>
		private static void RemoveBP2(List<ITextMarker> bpMarkers, Func<ITextMarker, bool> func)
		{
			if (bpMarkers != null && bpMarkers.Count > 0)
			{
				ITextMarker marker = null;
				foreach (ITextMarker bp in bpMarkers)
				{
					if (marker == null && func(bp))
						marker = bp;

					if (marker != null)
						if (bp.TextSpan.Start == marker.TextSpan.Start && bp.TextSpan.End == marker.TextSpan.End)
							bp.Delete();
				}
			}
		}

		/// <summary>
		/// Returns an empty list, never null, when the line has no breakpoint markers.
		/// </summary>
		private static List<ITextMarker> GetLineBPMarkers(ICodeEditor codeEditor, int line)
		{
			List<ITextMarker> markers = new List<ITextMarker>();

			IList<ITextMarker> lineMarkers = codeEditor.Markers.GetMarkers(line);
			if (lineMarkers != null)
			{
				foreach (ITextMarker textMarker in lineMarkers)
				{
					if (IsBP(textMarker))
						markers.Add(textMarker);
				}
			}

			return markers;
		}

		private static bool TryRemoveBps(Point point, List<ITextMarker> bpMarkers)
		{
			bool res = false;

			if (bpMarkers != null)
			{
				foreach (ITextMarker bpMarker in bpMarkers)
				{
					// A Contains result of 0 is taken to mean the point lies within the span.
					if (bpMarker.TextSpan.Contains(point) == 0)
					{
						bpMarker.Delete();
						res = true;
					}
				}
			}

			return res;
		}

		private static bool ExistsAnyBreakpoint(ICodeEditor editor, Point start)
		{
			List<ITextMarker> markers = GetLineBPMarkers(editor, start.Y);

			foreach (ITextMarker bpMarker in markers)
			{
				if (bpMarker.TextSpan.Contains(start) == 0)
				{
					return true;
				}
			}

			return false;
		}

		private static bool IsBP(ITextMarker textMarker)
		{
			return

				textMarker.MarkerType == TextMarkerType.Breakpoint ||
				textMarker.MarkerType == TextMarkerType.BreakpointBinding ||
				textMarker.MarkerType == TextMarkerType.BreakpointDisabled ||
				textMarker.MarkerType == TextMarkerType.BreakpointInvalid;
		}
	}
}
