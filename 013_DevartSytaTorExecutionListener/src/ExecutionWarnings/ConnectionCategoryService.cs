using System;
using System.ComponentModel;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.SytaTor.SqlComplete;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// Which category (environment) the connections to a server, or to one database of it, belong to: entries
	/// "server=category" and "server/database=category" (the category's id) parted by ';'. The execution warnings
	/// turn their rules on and off per category.
	/// </summary>
	[OptionGroup(Name = "ConnectionCategoriesOptions", Feature = "ExecutionListener")]
	internal class ConnectionCategoriesOptionGroup : OptionGroup
	{
		[Persistent]
		[DefaultValue("")]
		public string Assignments { get; set; } = string.Empty;
	}

	/// <summary>
	/// Finds the category of a server and database (the rules ask it for the database a statement works in): the
	/// database's own entry, else its server's; none when neither is assigned.
	/// </summary>
	internal class ConnectionCategoryService : IConnectionCategoryService, IService
	{
		public IConnectionCategory FindCategory(string server, string database)
		{
			var options = (ConnectionCategoriesOptionGroup)ServiceManager.Options.GetOptionGroup("ConnectionCategoriesOptions");
			var assignments = (options.Assignments ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(entry => entry.Split('='))
				.Where(pair => pair.Length == 2)
				.ToLookup(pair => pair[0].Trim(), pair => pair[1].Trim(), StringComparer.OrdinalIgnoreCase);
			string category = assignments[server + "/" + database].Concat(assignments[server]).FirstOrDefault();
			return Guid.TryParse(category, out Guid categoryId) ? new ConnectionCategory(categoryId) : null;
		}

		public void Load()
		{
		}

		public void Unload()
		{
		}

		private sealed class ConnectionCategory : IConnectionCategory
		{
			public ConnectionCategory(Guid categoryId)
			{
				CategoryId = categoryId;
			}

			public Guid CategoryId { get; }
		}
	}
}
