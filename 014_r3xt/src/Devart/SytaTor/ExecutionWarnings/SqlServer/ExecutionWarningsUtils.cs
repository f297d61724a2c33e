/*
 * Decides whether a named rule may raise a warning for a database and reports, through the out
 * parameter, the category the warning belongs to.
 */
using System;
using System.Linq;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.SytaTor.SqlComplete;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal static class ExecutionWarningsUtils
	{
		public static bool CanRaiseWarning(this IParsingContext context, string databaseName, string ruleName,
			out Guid targetCategoryId)
		{
			// The context's own category is reported whenever the method returns before a lookup.
			targetCategoryId = context.CategoryId;
			if (context.IgnoreWarnings)
				return false;
			
			// With no category service, any rule may raise, under the context's category.
			if (context.ConnectionCategoryService == null)
				return true;

			IConnectionCategory connectionCategory =
				context.ConnectionCategoryService.FindCategory(context.Server, databaseName);
			// A database with no matching category falls back to Guid.Empty, and the rule must
			// still be active for that category to return true.
			targetCategoryId = (connectionCategory != null) ? connectionCategory.CategoryId : Guid.Empty;

			return context.Options.GetActiveDefinitions(context.ProviderId, targetCategoryId).Any(definition =>
				definition.Name == ruleName);
		}
	}
}
