/*
 * Runs every available rule, not only the active ones, over the parsed SQL text. Whether a rule is
 * enabled is decided when it fires, per target database, as SqlDeleteRule does through
 * IsEnabledRule.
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

    internal class ExecutionWarningsParser : ExecutionWarningsParserBase
    {
        public override void Parse(IParsingContext context)
        {
            // No early return on an empty list: SetDatabaseRule and the parse still run.
            var rules = context.Options.GetAvailableDefinitions(context.ProviderId)
                .Select(definition => definition.CreateRule(context)).ToList();

            rules.Insert(0, new SetDatabaseRule(context)); // always register the rule responsible for database detection

            if (ServiceManager.Features.IsAvailable("ExecutionWarningsIgnoreCodeFragments"))
            {
                // Inserted after SetDatabaseRule, so the ignore rule ends up first and
                // SetDatabaseRule second.
                rules.Insert(0, new IgnoreCodeFragmentRule(context));
            }

            try
            {
                ParseResult parseResult = Parser.Parse(context.Text);
                AcceptVisitorsRecursively(parseResult.Script, rules.Cast<BaseRule>());
            }
            catch (SqlParserInternalParserError exception)
            {
                // Internal parser errors are traced and swallowed, so such a script yields no
                // warnings.
                Tracer.WriteException(exception);
            }
        }
    }
}
