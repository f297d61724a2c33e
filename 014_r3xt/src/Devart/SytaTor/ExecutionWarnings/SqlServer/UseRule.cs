/*
 * Tracks USE statements by writing the named database into the shared context, where DeleteRule
 * and DropRule take it as the default database for names without one.
 */
using Devart.SytaTor.ExecutionListener.Interfaces;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal class UseRule : SqlRule
	{
		public UseRule(IParsingContext context)
			: base(context)
		{
		}

		public override void Visit(SqlUseStatement statement)
		{
			base.Visit(statement);
			Context.Database = statement.DatabaseName.Value;
		}
	}
}
