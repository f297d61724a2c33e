/*
 * Lets script comments switch warnings off and on. When the script node is visited, each comment
 * containing "nowarn" or "endnowarn" is recorded with its position. When a statement is visited,
 * markers that start before it are applied to the shared context's IgnoreWarnings flag and
 * removed. CanRaiseWarning reads that flag, so later checks by other rules are suppressed.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal class IgnoreFragmentRule : SqlRule
	{
		/// <summary>
		/// Markers not yet passed by any visited statement.
		/// </summary>
		private List<FragmentDefinition> _ignoreFragments = new List<FragmentDefinition>();

		public IgnoreFragmentRule(IParsingContext context)
			: base(context)
		{
		}

		public override void Visit(SqlStatement statement)
		{
			base.Visit(statement);
			CheckStatement(statement);
		}

		void CheckStatement(SqlCodeObject o)
		{
			// Matches are applied in the order they were recorded, so when several precede one
			// statement the last wins. For example, nowarn then endnowarn before a DELETE leaves
			// warnings on. ToArray copies the matches so the list can be changed inside the loop.
			foreach (var definition in _ignoreFragments.Where(definition => definition.Location.CompareTo(o.StartLocation) < 0).ToArray())
			{
				Context.IgnoreWarnings = definition.IgnoreWarnings;
				_ignoreFragments.Remove(definition);
			}
		}

		public override void Visit(SqlUpdateStatement statement)
		{
			base.Visit(statement);
			CheckStatement(statement);
		}

		public override void Visit(SqlDeleteStatement statement)
		{
			base.Visit(statement);
			CheckStatement(statement);
		}

		public override void Visit(SqlDropTableStatement statement)
		{
			base.Visit(statement);
			CheckStatement(statement);
		}

		public override void Visit(SqlScript codeObject)
		{
			base.Visit(codeObject);
			foreach (Microsoft.SqlServer.Management.SqlParser.Parser.Token token in codeObject.Tokens.Where(t => t.IsComment()))
			{
				// endnowarn is tested first because it also contains "nowarn"; case is ignored and
				// the word may appear anywhere in the comment.
				if (token.Text.Contains("endnowarn", System.StringComparison.OrdinalIgnoreCase))
					_ignoreFragments.Add(new FragmentDefinition(token.StartLocation, false));
				else if (token.Text.Contains("nowarn", System.StringComparison.OrdinalIgnoreCase))
					_ignoreFragments.Add(new FragmentDefinition(token.StartLocation, true));
			}
		}
	}
}
