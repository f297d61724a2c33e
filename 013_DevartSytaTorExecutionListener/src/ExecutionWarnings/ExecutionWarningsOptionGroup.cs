using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.OptionGroup;
using Devart.SytaTor.ExecutionListener.Interfaces;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// Options of the execution warnings. Every rule found among the loaded assemblies is on for every
	/// category until it is turned off for one; DisabledRules keeps those as "category:rule" entries.
	/// </summary>
	[OptionGroup(Name = "ExecutionWarningsOptions", Feature = "ExecutionListener")]
	internal class ExecutionWarningsOptionGroup : OptionGroup, IExecutionWarningsOptions
	{
		[Persistent]
		[DefaultValue(1024)]
		public int MaxScriptSize { get; set; } = 1024;

		[Persistent]
		[DefaultValue("")]
		public string DisabledRules { get; set; } = string.Empty;

		public IEnumerable<RuleDefinition> GetAvailableDefinitions(Guid providerId)
		{
			return FindDefinitions().Where(definition => definition.ProviderId == providerId).ToList();
		}

		public IEnumerable<RuleDefinition> GetActiveDefinitions(Guid providerId, Guid categoryId)
		{
			HashSet<string> disabled = Disabled();
			return GetAvailableDefinitions(providerId).Where(definition => !disabled.Contains(Key(categoryId, definition.Name))).ToList();
		}

		public void RemoveCategoryRule(Guid categoryId, string ruleName)
		{
			HashSet<string> disabled = Disabled();
			disabled.Add(Key(categoryId, ruleName));
			DisabledRules = string.Join(";", disabled);
		}

		public void AddCategoryRule(Guid categoryId, string ruleName)
		{
			HashSet<string> disabled = Disabled();
			disabled.Remove(Key(categoryId, ruleName));
			DisabledRules = string.Join(";", disabled);
		}

		/// <summary>
		/// The categories (environments) of the provider's connections, whose rules the options page lists.
		/// </summary>
		public static IEnumerable<ICategory> GetAvailableCategories(Guid providerId)
		{
			return ServiceManager.GetService<ICategoryService>().GetCategoryProvider(providerId).GetCategories();
		}

		/// <summary>
		/// A new category starts with every rule on.
		/// </summary>
		public void AddCategory(ICategory category)
		{
			RemoveCategory(category);
		}

		public void RemoveCategory(ICategory category)
		{
			string prefix = category.Id.ToString("D") + ":";
			DisabledRules = string.Join(";", Disabled().Where(key => !key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)));
		}

		private HashSet<string> Disabled()
		{
			return new HashSet<string>((DisabledRules ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
		}

		private static string Key(Guid categoryId, string ruleName)
		{
			return categoryId.ToString("D") + ":" + ruleName;
		}

		private static IEnumerable<RuleDefinition> FindDefinitions()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types.Where(type => type != null).ToArray();
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Type type in types)
				{
					bool rule;
					try
					{
						rule = !type.IsAbstract && typeof(IRule).IsAssignableFrom(type);
					}
					catch (TypeLoadException)
					{
						// A type of the host's (the add-in's editor formats on WPF) whose base Mono can't load.
						continue;
					}
					if (!rule)
						continue;
					RuleAttribute attribute = type.GetCustomAttribute<RuleAttribute>();
					if (attribute != null)
						yield return new RuleDefinition(type, attribute);
				}
			}
		}
	}
}
