/*
 * Toggles line breakpoints on a click in the glyph margin. The press position is stored. On
 * release, a single click that has not moved past the system drag distances is mapped to a buffer
 * line, and then an existing breakpoint on that line is removed, or else one is added at the
 * editor's valid span.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Editor
{
	public class DebuggerGlyphMouseProcessor : MouseProcessorBase
	{
		private readonly IWpfTextView view;

		private readonly IBreakpointManager breakpointManager;

		private Point? mouseDownPosition;

		public DebuggerGlyphMouseProcessor(IWpfTextView view)
		{
			this.view = view;
			breakpointManager = ServiceManager.GetService<IBreakpointManager>();
		}

		public override void PostprocessMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			mouseDownPosition = ToViewPosition(e.GetPosition(view.VisualElement));
		}

		public override void PostprocessMouseUp(MouseButtonEventArgs e)
		{
			if (view.TextBuffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document) && mouseDownPosition.HasValue && e.ClickCount == 1)
			{
				Point position = ToViewPosition(e.GetPosition(view.VisualElement));
				// The gesture counts as a click only if it moved less than the drag threshold on
				// both axes. For example, with thresholds of 4, a press at (100, 40) and a release
				// at (102, 41) qualify, but a release at (100, 46) does not.
				if (!(Math.Abs(mouseDownPosition.Value.X - position.X) >= SystemParameters.MinimumHorizontalDragDistance) && !(Math.Abs(mouseDownPosition.Value.Y - position.Y) >= SystemParameters.MinimumVerticalDragDistance))
				{
					ITextViewLine textViewLineContainingYCoordinate = view.TextViewLines.GetTextViewLineContainingYCoordinate(position.Y);
					if (textViewLineContainingYCoordinate != null)
					{
						// This is the zero-based buffer line of the clicked row's start, so every
						// row of a wrapped line maps to the same line.
						int lineNumberFromPosition = view.TextBuffer.CurrentSnapshot.GetLineNumberFromPosition(textViewLineContainingYCoordinate.Start.Position);
						IBreakpoint[] array = breakpointManager.GetBreakpoints(document.Moniker, lineNumberFromPosition).ToArray();
						if (array.Length != 0)
						{
							// A line can hold several breakpoints. Only the one with the smallest
							// span X is removed per click.
							Array.Sort(array, (IBreakpoint val1, IBreakpoint val2) => val1.GetSpan().X.CompareTo(val2.GetSpan().X));
							breakpointManager.RemoveBreakpoint(array[0]);
							e.Handled = true;
						}
						else
						{
							IIocContainer container = ServiceManager.GetContainer(document.Provider);
							ICodeEditor codeEditor;
							// The span is null when the document has no ICodeEditor or the line
							// has no valid breakpoint span, and in that case nothing is added.
							System.Drawing.Rectangle? rectangle = ((codeEditor = document.ActiveTextEditor as ICodeEditor) == null) ? null : codeEditor.GetValidBreakpointSpan(container, new System.Drawing.Point(0, lineNumberFromPosition))?.ToRect();
							if (rectangle.HasValue && breakpointManager.GetBreakpoints(document.Moniker, rectangle.Value.Location).Count == 0)
							{
								breakpointManager.AddBreakpoint(document, rectangle.Value, BreakpointKind.Line, BreakpointStatus.Active);
								e.Handled = true;
							}
						}
					}
				}
			}
			// Cleared on every release, so the next click needs a fresh press.
			mouseDownPosition = null;
		}

		public override void PreprocessMouseLeave(MouseEventArgs e)
		{
			mouseDownPosition = null;
		}

		private Point ToViewPosition(Point point)
		{
			return new Point(point.X + view.ViewportLeft, point.Y + view.ViewportTop);
		}
	}
}
