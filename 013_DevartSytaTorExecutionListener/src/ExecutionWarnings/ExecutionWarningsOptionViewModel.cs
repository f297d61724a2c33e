/*
 * Builds a DataTable from the options being edited. It has a CategoryName column holding each
 * ICategory, then one bool column per rule of the provider, and one row per category whose checks
 * come from that category's active rules. Once the table is filled, a ColumnChanged handler writes
 * each check change back to the options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// The options page's data: a row per category with a check per rule (on when the rule warns there), and the size
	/// past which scripts are not checked. Each change goes straight to the options being edited.
	/// </summary>
	internal class ExecutionWarningsOptionViewModel : ViewModelBase
	{
		public ExecutionWarningsOptionViewModel(IExecutionWarningsOptions options, Guid providerId)
		{
			Options = Guard.ArgumentNotNull(options, nameof(options));
			IgnoreFragmentsAvailable = ServiceManager.Features.IsAvailable("ExecutionWarningsIgnoreCodeFragments");

			List<RuleDefinition> definitions = options.GetAvailableDefinitions(providerId).ToList();
			Items = new DataTable();
			Items.Columns.Add("CategoryName", typeof(ICategory));
			foreach (RuleDefinition definition in definitions)
				Items.Columns.Add(definition.Name, typeof(bool));
			foreach (ICategory category in ExecutionWarningsOptionGroup.GetAvailableCategories(providerId))
			{
				HashSet<string> active = new HashSet<string>(options.GetActiveDefinitions(providerId, category.Id).Select(definition => definition.Name));
				DataRow row = Items.NewRow();
				row["CategoryName"] = category;
				foreach (RuleDefinition definition in definitions)
					row[definition.Name] = active.Contains(definition.Name);
				Items.Rows.Add(row);
			}
			// The handler is attached only after all rows are added, so filling the table writes
			// nothing into the options.
			Items.ColumnChanged += OnRuleChanged;
		}

		public IExecutionWarningsOptions Options { get; }

		public bool IgnoreFragmentsAvailable { get; }

		public DataTable Items { get; }

		public int MaxScriptSize
		{
			get => Options.MaxScriptSize;
			set => SetPropertyValue(() => Options.MaxScriptSize, value);
		}

		private void OnRuleChanged(object sender, DataColumnChangeEventArgs e)
		{
			// The category cell carries no rule. For the other columns, the column name is the
			// rule name.
			if (e.Column.ColumnName == "CategoryName")
				return;
			Guid categoryId = ((ICategory)e.Row["CategoryName"]).Id;
			// A check turns the rule on for that category, which removes its disabled entry.
			// Clearing the check adds the entry back.
			if ((bool)e.ProposedValue)
				Options.AddCategoryRule(categoryId, e.Column.ColumnName);
			else
				Options.RemoveCategoryRule(categoryId, e.Column.ColumnName);
		}
	}
}
