/*
 * Decides whether a named warning rule should fire for a target database, and reports through
 * categoryId which connection category the decision used.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Linq;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.SytaTor.SqlComplete;

    internal static class ExceptionNotificationExtensions
    {
        public static bool IsEnabledRule(this IParsingContext context, string database, string ruleName, out Guid categoryId)
        {
            // On either early return, categoryId keeps the context's own category.
            categoryId = context.CategoryId;

            if (context.IgnoreWarnings)
            {
                return false;
            }

            if (context.ConnectionCategoryService == null)
            {
                // With no category service, every rule counts as enabled.
                return true;
            }

            IConnectionCategory category = context.ConnectionCategoryService.FindCategory(context.Server, database);
            // A server and database pair with no category falls back to Guid.Empty, and the active
            // definitions for that id decide the result.
            categoryId = category != null ? category.CategoryId : Guid.Empty;

            // Rule names are compared by exact, case-sensitive equality.
            return context.Options.GetActiveDefinitions(context.ProviderId, categoryId).Any(definition =>
                definition.Name == ruleName);
        }
    }
}
