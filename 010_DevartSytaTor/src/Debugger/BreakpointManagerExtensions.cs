using System.Collections.Generic;
using System.Drawing;
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Defines methods that extend the <see cref="IBreakpointManager"/> interface.
	/// </summary>
	public static class BreakpointManagerExtensions
	{
		#region Methods

		/// <summary>
		/// Gets a list of breakpoints that exist in the specified document.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="documentMoniker">The unique identifier of the document.</param>
		/// <returns>A list of breakpoints.</returns>
		public static IList<IBreakpoint> GetBreakpoints(this IBreakpointManager manager, string documentMoniker)
		{
			Guard.ArgumentNotNull(manager, "manager");

			// breakSeach is never set here, so every breakpoint is visited and all matches in the
			// document are returned. A null moniker matches breakpoints whose moniker is also
			// null.
			return manager.GetBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
											{
												// Monikers are compared with ordinal, case-sensitive
												// string equality, so the same document under
												// different casing is treated as a different
												// document.
												return bpoint.GetDocumentMoniker() == documentMoniker;
											});
		}

		/// <summary>
		/// Gets a list of breakpoints that exist in the specified document and specified line.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="documentMoniker">The unique identifier of the document.</param>
		/// <param name="line">The line number.</param>
		/// <returns>A list of breakpoints.</returns>
		public static IList<IBreakpoint> GetBreakpoints(this IBreakpointManager manager, string documentMoniker, int line)
		{
			Guard.ArgumentNotNull(manager, "manager");

			return manager.GetBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
											{
												// Only the Y coordinate of the span is compared, so
												// any breakpoint whose span starts on this line
												// matches whatever its column.
												return bpoint.GetDocumentMoniker() == documentMoniker
														&& bpoint.GetSpan().Y == line;
											});
		}

		/// <summary>
		/// Gets a list of breakpoints that exist in the specified document and specified position.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="documentMoniker">The unique identifier of the document.</param>
		/// <param name="position">The position in the document.</param>
		/// <returns>A list of breakpoints.</returns>
		public static IList<IBreakpoint> GetBreakpoints(this IBreakpointManager manager, string documentMoniker, Point position)
		{
			Guard.ArgumentNotNull(manager, "manager");

			return manager.GetBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
											{
												// Location is the top-left corner of the span, so a
												// breakpoint matches only when both its start line
												// and start column equal the position. For example,
												// a span at (4, 10) does not match position (4, 11).
												return bpoint.GetDocumentMoniker() == documentMoniker
														&& bpoint.GetSpan().Location == position;
											});
		}

		/// <summary>
		/// Gets a list of general breakpoints.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <returns>A list of breakpoints.</returns>
		public static IList<IBreakpoint> GetGeneralBreakpoints(this IBreakpointManager manager)
		{
			Guard.ArgumentNotNull(manager, "manager");

			return manager.GetBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
											{
												return bpoint.IsGeneral();
											});
		}

		/// <summary>
		/// Adds a breakpoint.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="document">The document where breakpoint should be added.</param>
		/// <param name="span">The breakpoint span.</param>
		/// <param name="kind">The breakpoint kind.</param>
		/// <param name="status">The breakpoint status.</param>
		/// <returns>The added breakpoint.</returns>
		public static IBreakpoint AddBreakpoint(this IBreakpointManager manager, IDocument document, Rectangle span, BreakpointKind kind, BreakpointStatus status)
		{
			Guard.ArgumentNotNull(manager, "manager");
			Guard.ArgumentNotNull(document, "document");

			// The location keeps both the editor factory id and the moniker of the document, so
			// the caller does not have to read them from the document.
			BreakpointLocation location = new BreakpointLocation(document.EditorFactoryId, document.Moniker, span);

			return manager.AddBreakpoint(location, kind, status);
		}

		/// <summary>
		/// Removes a breakpoint.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="breakpoint">The breakpoint that should be removed.</param>
		public static void RemoveBreakpoint(this IBreakpointManager manager, IBreakpoint breakpoint)
		{
			Guard.ArgumentNotNull(manager, "manager");
			Guard.ArgumentNotNull(breakpoint, "breakpoint");

			manager.RemoveBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
										{
											// Setting breakSeach on the match stops the scan after
											// the first hit, so only one breakpoint is removed
											// even if the manager holds the same instance twice.
											breakSeach = bpoint == breakpoint;

											return breakSeach;
										});
		}

		/// <summary>
		/// Removes breakpoints that exist in the specified document.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="documentMoniker">The unique identifier of the document.</param>
		public static void RemoveBreakpoints(this IBreakpointManager manager, string documentMoniker)
		{
			Guard.ArgumentNotNull(manager, "manager");

			manager.RemoveBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
										{
											// No breakpoints are removed when none match the
											// moniker. The scan is never cut short, so every match
											// goes.
											return bpoint.GetDocumentMoniker() == documentMoniker;
										});
		}

		/// <summary>
		/// Removes breakpoints of the specified kind.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="kind">The kind of breakpoints that should be removed.</param>
		public static void RemoveBreakpoints(this IBreakpointManager manager, BreakpointKind kind)
		{
			Guard.ArgumentNotNull(manager, "manager");

			manager.RemoveBreakpoints(delegate(IBreakpoint bpoint, ref bool breakSeach)
										{
											return bpoint.Kind == kind;
										});
		}

		/// <summary>
		/// Changes document to which breakpoints belongs.
		/// </summary>
		/// <param name="manager">The breakpoint manager.</param>
		/// <param name="oldDocument">The old document moniker.</param>
		/// <param name="newDocument">The new document moniker.</param>
		public static void ChangeDocument(this IBreakpointManager manager, string oldDocument, string newDocument)
		{
			Guard.ArgumentNotNull(manager, "manager");

			// Every breakpoint is visited, and only those with the old moniker are moved. If the
			// old and new monikers are equal, the call changes a breakpoint to the moniker it
			// already has.
			manager.ProcessBreakpoints(delegate(IBreakpoint bpoint)
										{
											if (bpoint.GetDocumentMoniker() == oldDocument)
											{
												bpoint.ChangeDocument(newDocument);
											}
										});
		}

		#endregion Methods
	}
}
