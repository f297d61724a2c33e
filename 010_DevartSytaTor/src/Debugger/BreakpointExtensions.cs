/*
 * Extension methods that read and replace an IBreakpoint's location, plus a parser that turns the
 * breakpoint's document moniker into schema-object details. The location is never edited in place.
 * Each setter builds a new BreakpointLocation from the current editor factory id and the chosen
 * moniker and spans, then assigns it to breakpoint.Location. GetBreakpointInfo splits the moniker
 * through DocumentUtils and the supplied name converter, and returns the pieces in a
 * BreakpointProgramInfo.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	#region BreakpointProgramInfo
	/// <summary>
	/// Plain holder filled by GetBreakpointInfo; when the moniker cannot be split, the string
	/// fields stay null and only UnitType and Namespace are set.
	/// </summary>
	public class BreakpointProgramInfo
	{
		public string Name;
		public string Owner;
		public UnitType UnitType;
		public NameSpace Namespace;
		public string ObjectFullName;
		public string ObjectType;
	}
	#endregion

	#region BreakpointExtensions
	public static class BreakpointExtensions
	{
		[NotNull]
		public static Guid GetEditorFactoryId([NotNull] this IBreakpoint breakpoint)
		{
			return breakpoint.Location.EditorFactoryId;
		}

		[NotNull]
		public static string GetDocumentMoniker([NotNull] this IBreakpoint breakpoint)
		{
			return breakpoint.Location.DocumentMoniker;
		}

		public static Rectangle GetSpan([NotNull] this IBreakpoint breakpoint)
		{
			return breakpoint.Location.RuntimeSpan;
		}

		public static void UpdateRuntimeSpan([NotNull] this IBreakpoint breakpoint, Rectangle runtimeSpan)
		{
			// Keeps the factory id, moniker and editor span, and replaces only the runtime span.
			breakpoint.Location = new BreakpointLocation
				(
					GetEditorFactoryId(breakpoint),
					GetDocumentMoniker(breakpoint),
					breakpoint.Location.EditorSpan,
					runtimeSpan
				);
		}

		public static void SetLocation([NotNull] this IBreakpoint breakpoint, [NotNull] string documentMoniker,
																	 Rectangle span)
		{
			// Uses the three-argument constructor, so a single span is passed and the old editor
			// span is not carried over.
			breakpoint.Location = new BreakpointLocation
				(
					GetEditorFactoryId(breakpoint),
					documentMoniker,
					span
				);
		}

		public static void ChangeDocument([NotNull] this IBreakpoint breakpoint, [NotNull] string newMoniker)
		{
			// Keeps the factory id and passes the current runtime span (what GetSpan returns) as
			// the single span for the new document.
			breakpoint.Location = new BreakpointLocation
				(
					GetEditorFactoryId(breakpoint),
					newMoniker,
					GetSpan(breakpoint)
				);
		}

		public static bool IsGeneral(this IBreakpoint breakpoint)
		{
			return (breakpoint.Kind == BreakpointKind.General);
		}

		#region GetBreakpointInfo
		public static BreakpointProgramInfo GetBreakpointInfo(this IBreakpoint bpoint, [NotNull] ISchemaObjectNameConverter nameConverter)
		{
			var result = new BreakpointProgramInfo();
			string[] s = DocumentUtils.SplitMoniker(bpoint.GetDocumentMoniker(), nameConverter);
			// At least three parts with a non-empty first are required; s[2] itself is never read.
			if (s == null || s.Length < 3 ||
					string.IsNullOrEmpty(s[0]))
			{
				result.UnitType = UnitType.None;
				result.Namespace = NameSpace.None;
			}
			else
			{
				result.ObjectType = s[0];
				result.ObjectFullName = s[1];
				result.UnitType = DebugUtils.GetUnitType(result.ObjectType);
				result.Namespace = DebugUtils.GetNamespace(result.ObjectType);
				// When the split gives two or more parts, the first is taken as Owner and the
				// second as Name; a single part becomes Name and Owner stays null.
				string[] pn = nameConverter.Split(result.ObjectFullName, true, false);
				if (pn.Length > 1)
				{
					result.Name = pn[1];
					result.Owner = pn[0];
				}
				else
				{
					result.Name = pn[0];
				}
			}
			return (result);
		}
		#endregion
	}
	#endregion
}
