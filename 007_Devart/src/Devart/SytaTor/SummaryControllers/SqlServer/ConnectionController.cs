/*
 * Resolves a child of a SQL Server connection by its text. GetChild returns the first database
 * sub-collection whose name matches exactly and case-sensitively, and falls back to the base
 * lookup otherwise.
 */
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.Shell;
using Devart.Shell.UI;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class ConnectionController : ConnectionSummaryController
	{
		public ConnectionController () : base() { }

		public override ISummaryObject GetChild(ISummaryObject c, string itemText)
		{
			foreach (IDbObjectCollection child in ((DbObjectExtendedCollection)((IDataConnectionSupport)c).GetProperty(ConnectionProperties.Databases)).SubCollections)
			{
				if (string.CompareOrdinal(child.Name, itemText) != 0)
					continue;

				return (ISummaryObject)child;
			}
			return base.GetChild(c, itemText);
		}
	}
}
