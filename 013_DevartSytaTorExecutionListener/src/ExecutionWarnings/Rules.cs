using System;
using System.Collections.Generic;
using System.Reflection;
using Devart.Shell;
using Devart.SytaTor.ExecutionListener.Interfaces;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// The options of the warnings: the size past which scripts aren't checked, and the rules on for each category.
	/// </summary>
	public interface IExecutionWarningsOptions : IOptionGroup
	{
		int MaxScriptSize { get; set; }

		IEnumerable<RuleDefinition> GetAvailableDefinitions(Guid providerId);

		IEnumerable<RuleDefinition> GetActiveDefinitions(Guid providerId, Guid categoryId);

		void RemoveCategoryRule(Guid categoryId, string ruleName);

		void AddCategoryRule(Guid categoryId, string ruleName);

		void AddCategory(ICategory category);

		void RemoveCategory(ICategory category);
	}

	/// <summary>
	/// Marks a warning rule: the provider whose scripts it checks, its name, and where its display name
	/// and description are read (a static property of a resource class).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class RuleAttribute : Attribute
	{
		public RuleAttribute(string providerId, string name)
		{
			ProviderId = new Guid(providerId);
			Name = name;
		}

		public Guid ProviderId { get; }

		public string Name { get; }

		public string DisplayNameProperty { get; set; }

		public Type DisplayNameResource { get; set; }

		public string DescriptionProperty { get; set; }

		public Type DescriptionResource { get; set; }
	}

	/// <summary>
	/// A rule class found by its RuleAttribute; it makes a rule for each script.
	/// </summary>
	public sealed class RuleDefinition
	{
		private readonly Type ruleType;
		private readonly RuleAttribute attribute;

		public RuleDefinition(Type ruleType, RuleAttribute attribute)
		{
			this.ruleType = ruleType;
			this.attribute = attribute;
		}

		public Guid ProviderId => attribute.ProviderId;

		public string Name => attribute.Name;

		public string DisplayName => Text(attribute.DisplayNameResource, attribute.DisplayNameProperty) ?? Name;

		public string Description => Text(attribute.DescriptionResource, attribute.DescriptionProperty);

		public IRule CreateRule(IParsingContext context)
		{
			return (IRule)Activator.CreateInstance(ruleType, context);
		}

		private static string Text(Type resource, string property)
		{
			return resource?.GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as string;
		}
	}

	/// <summary>
	/// A rule works on the context of the script it checks.
	/// </summary>
	public abstract class BaseRule : IRule
	{
		protected BaseRule(IParsingContext context)
		{
			Context = context;
		}

		public IParsingContext Context { get; }
	}

	/// <summary>
	/// Thrown by a rule that fires: the warning's text, the rule and the category it fired for.
	/// </summary>
	public class ExecutionWarningException : Exception
	{
		public ExecutionWarningException(string message, string ruleName, Guid categoryId, Guid providerId)
			: base(message)
		{
			RuleName = ruleName;
			CategoryId = categoryId;
			ProviderId = providerId;
		}

		public string RuleName { get; }

		public Guid CategoryId { get; }

		public Guid ProviderId { get; }
	}
}
