/*
 * Warns before DROP TABLE on non-temporary tables. The named objects are checked in order. The
 * first one whose database category has this rule active raises an ExecutionWarningException
 * naming that object and the statement's line.
 */
using System.Globalization;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	[Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlDrop", DisplayNameProperty = "DropRuleDisplayName",
		DisplayNameResource = typeof(ExecutionWarningsSR), DescriptionProperty = "DropRuleDescription",
		DescriptionResource = typeof(ExecutionWarningsSR))]
	internal class DropRule : SqlRule
	{
		public const string Name = "SqlDrop";

		public DropRule(IParsingContext context)
			: base(context)
		{
		}

		public override void Visit(SqlDropTableStatement statement)
		{
			base.Visit(statement);
			foreach (SqlObjectIdentifier object_identifier in statement.Objects)
			{
				// Empty identifier text ends the check for the whole statement, not just this
				// object, so names after it are not examined.
				if (string.IsNullOrEmpty(object_identifier.Sql))
					return;

				if (MsSqlParserUtils.IsTemporaryTableName(object_identifier.Sql))
					continue;

				string databaseName = object_identifier.DatabaseName.Value ?? Context.Database;

				System.Guid targetCategoryId;
				// A name whose category has the rule off is passed over. For example, in DROP
				// TABLE a, b, where only b's database has the rule active, the warning names b.
				if (!Context.CanRaiseWarning(databaseName, Name, out targetCategoryId)) continue;
				throw new ExecutionWarningException(string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.Drop,
						object_identifier.Sql, statement.StartLocation.LineNumber),
					Name, targetCategoryId);
			}
		}
	}
}
