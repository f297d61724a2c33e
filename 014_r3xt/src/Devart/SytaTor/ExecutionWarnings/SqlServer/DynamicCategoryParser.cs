/*
 * Parses a script against every rule available to the provider, not only those active for one
 * category, because CanRaiseWarning resolves the category per database. UseRule and, when the
 * code-fragment feature is available, IgnoreFragmentRule are placed ahead of the checking rules so
 * they can update the shared context.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.Shell;
using Microsoft.SqlServer.Management.SqlParser.Parser;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal class DynamicCategoryParser : SqlMsParser
	{
		public override void Parse(IParsingContext context)
		{
#pragma warning disable 618
			var rules = new List<IRule>(context.Options.GetAvailableDefinitions(context.ProviderId).Select(definition => definition.CreateRule(context)));
#pragma warning restore 618

			rules.Insert(0, new UseRule(context));
			if (ServiceManager.Features.IsAvailable("ExecutionWarningsIgnoreCodeFragments"))
				rules.Insert(0, new IgnoreFragmentRule(context));

			var parser = Parser.Parse(context.Text);

			ProcessCodeObject(parser.Script, rules.Cast<SqlRule>().ToArray());
		}
	}
}
