/*
 * Flags DELETE statements that would remove every row of a persistent table. Each delete
 * specification is checked while the parse tree is visited. If it targets a valid persistent table
 * and has neither WHERE nor an inner join, an ExecutionWarningException is thrown. The exception
 * carries the rule name and the category the warning falls under.
 */
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	[Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlDelete", DisplayNameProperty = "DeleteRuleDisplayName",
		DisplayNameResource = typeof(ExecutionWarningsSR), DescriptionProperty = "DeleteWithoutWhereOrJoinRuleDescription",
		DescriptionResource = typeof(ExecutionWarningsSR))]
	internal class DeleteRule : SqlRule
	{
		public const string Name = "SqlDelete";

		public DeleteRule(IParsingContext context)
			: base(context)
		{
		}

		public override void Visit(SqlDeleteSpecification codeObject)
		{
			base.Visit(codeObject);

			if (!MsSqlParserUtils.IsValidTableReference(codeObject.Target))
				return;

			if (!MsSqlParserUtils.IsPersistentTableReference(codeObject.Target))
				return;

			if (MsSqlParserUtils.HasWhere(codeObject))
				return;

			if (MsSqlParserUtils.HasInnerJoin(codeObject))
				return;

			var tableRef = (SqlTableRefExpression)codeObject.Target;
			// A database named in the table reference wins; otherwise the context's current
			// database is used, which UseRule changes on each USE statement.
			string databaseName = tableRef.ObjectIdentifier.DatabaseName.Value ?? Context.Database;

			System.Guid targetCategoryId;
			// The message names the table text and the line the DELETE starts on.
			if (Context.CanRaiseWarning(databaseName, Name, out targetCategoryId))
				throw new ExecutionWarningException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
						ExecutionWarningsSR.DeleteWithoutWhere, tableRef.Sql, codeObject.StartLocation.LineNumber),
					Name, targetCategoryId);
		}
	}
}
