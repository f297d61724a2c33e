/*
 * Runs only the rules that are active for the context's category over the SQL text. It parses the
 * text once with the SQL Server parser and hands the script and the rule list to
 * AcceptVisitorsRecursively. Unlike ExecutionWarningsParser, it filters definitions by category
 * before parsing and adds no SetDatabaseRule.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Linq;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.Shell;
    using Devart.Shell.Common;
    using Microsoft.SqlServer.Management.SqlParser;
    using Microsoft.SqlServer.Management.SqlParser.Parser;

    internal class ExecutionWarningParserWithResolveCategories : ExecutionWarningsParserBase
    {
        public override void Parse(IParsingContext context)
        {
            var activeRules = context.Options.GetActiveDefinitions(context.ProviderId, context.CategoryId)
                .Select(definition => (BaseRule)definition.CreateRule(context)).ToList<BaseRule>();
            // With no active rule the text is not parsed at all.
            if (activeRules.Count < 1)
            {
                return;
            }

            if (ServiceManager.Features.IsAvailable("ExecutionWarningsIgnoreCodeFragments"))
            {
                // Index 0 puts the ignore rule first in the list given to the visitor.
                activeRules.Insert(0, new IgnoreCodeFragmentRule(context));
            }

            try
            {
                ParseResult parseResult = Parser.Parse(context.Text);
                AcceptVisitorsRecursively(parseResult.Script, activeRules.Cast<BaseRule>());
            }
            catch (SqlParserInternalParserError exception)
            {
                // Internal parser errors are traced and swallowed, so such a script yields no
                // warnings rather than an exception.
                Tracer.WriteException(exception);
            }
        }
    }
}
