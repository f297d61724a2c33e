/*
 * Shows a table's summary as a list of its sub-object groups (columns, constraints, indexes and,
 * where the server supports them, triggers) with their counts, and maps child names to those
 * collections. Before building the rows the table is described by a freshly resolved describer
 * that cancels the columns, indexes, constraints and triggers groups, bypassing the base
 * DescribeDbObject and its OnGroupDescribing hook.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.ComponentModel;

using Devart;
using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
  public abstract class DbTableSummaryController : DbViewSummaryController
  {
    public DbTableSummaryController()
      : base()
    {
    }

    protected override ISummaryProperties GetProperties(ISummaryObject summaryObject,
      bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      var table = (DbTable)summaryObject;
      // Read before describing; decides whether a Triggers row is added at the end.
      bool supportsTriggers = table.ServerInformation.IsPropertySupported("Trigger");

      var describer = Container.Resolve<IDbObjectDescriber>();
      // IncludeTriggers is set on this describer only, so other describers keep their own options.
      describer.Options = new GenericOptions(
        new KeyValuePair<string, object>("IncludeTriggers", true));

      // Names match exactly; each matching group is cancelled and not described in this pass.
      var skipGroups = new string[] { "Columns", "Indexes", "Constraints", "Triggers" };
      describer.GroupDescribing +=
        delegate(object s, GroupDescribingEventArgs e) { e.Cancel = skipGroups.Contains(e.GroupName); };

      // When the operation is the shell's concrete AsyncOperation, describing is injected into it
      // together with the describer; any other operation, or null, describes directly on this
      // thread.
      var actualOperation = asyncOperation as Devart.Shell.Common.AsyncOperation.AsyncOperation;
      if (actualOperation != null)
      {
        actualOperation.InjectOperation(describer,
          delegate { describer.DescribeSingleObject(table); });
      }
      else
        describer.DescribeSingleObject(table);


      // Columns line up with each value row below: the collection itself, its image, a caption and
      // its Count.
      var result = new SummaryProperties();

      result.Columns.Add(new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)));
      result.Columns.Add(new SummaryPropertyColumn(null, typeof(Image), 16));
      result.Columns.Add(new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200));
      result.Columns.Add(new SummaryPropertyColumn(DbStringsRes.ObjectsNumber, typeof(int), 200));

      result.Values.Add(new object[] { table.Columns, GetImage(table.Columns), GlossaryRes.Columns, table.Columns.Count });
      result.Values.Add(new object[] { table.Constraints, GetImage(table.Constraints), GlossaryRes.Constraints, table.Constraints.Count });
      result.Values.Add(new object[] { table.Indexes, GetImage(table.Indexes), GlossaryRes.Indexes, table.Indexes.Count });
      if (supportsTriggers)
        result.Values.Add(new object[] { table.Triggers, GetImage(table.Triggers), GlossaryRes.Triggers, table.Triggers.Count });

      return result;
    }

    /// <summary>
    /// Singular child names ("Column", "Index" and so on) return the whole collection; other names
    /// go on to the view and object controllers.
    /// </summary>
    public override ISummaryObject GetChild(ISummaryObject summaryObject, string childName)
    {
      var table = (DbTable)summaryObject;

      switch (childName)
      {
        case "Column":
          return table.Columns;
        case "Constraint":
          return table.Constraints;
        case "Index":
          return table.Indexes;
        case "Trigger":
          return table.Triggers;
      }

      return base.GetChild(summaryObject, childName);
    }
  }
}
