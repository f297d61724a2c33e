/*
 * Parses a script against only the rules active for the context's fixed category, with
 * IgnoreFragmentRule placed first when the code-fragment feature is available. Unlike the dynamic
 * parser, it adds no UseRule.
 */
using System.Linq;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Microsoft.SqlServer.Management.SqlParser.Parser;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal class StaticCategoryParser : SqlMsParser
	{
		public override void Parse(IParsingContext context)
		{
#pragma warning disable 618
			var ruleDefinitions = context.Options.GetActiveDefinitions(context.ProviderId, context.CategoryId);
#pragma warning restore 618
			var rules = ruleDefinitions.Select(definition => (SqlRule)definition.CreateRule(context)).ToList();

			// With no active rules nothing can warn, so the script is not parsed at all.
			if (rules.Count < 1)
				return;
			
			if (Shell.ServiceManager.Features.IsAvailable("ExecutionWarningsIgnoreCodeFragments"))
				rules.Insert(0, new IgnoreFragmentRule(context));

			var parser = Parser.Parse(context.Text);

			ProcessCodeObject(parser.Script, rules);
		}
	}
}
