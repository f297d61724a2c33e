/*
 * Supplies the summary grid and the property list for SQL Server tables. GetPropertySchema
 * declares the columns and GetDataRow fills one row per table in the same order, and both add
 * change tracking and lock escalation only for servers numbered 10000000 or higher. GetProperties
 * takes the base list, drops its constraints entry and inserts keys and non-key constraints at
 * positions 1 and 2. GetChild serves the table's statistics under "Statistics".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
  internal class TableSummaryController : DbTableSummaryController
  {
    public TableSummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // Any object that is not a SqlTable makes this cast throw InvalidCastException.
      SqlTable sqlTable = (SqlTable) c;
      ArrayList row = new ArrayList();
      // The table itself comes first, matching the "SummaryObject" column at index 0, and each
      // later value lines up with the column at the same index in GetPropertySchema.
      row.Add(sqlTable);
      row.Add(this.GetImage(sqlTable));
      row.Add(sqlTable.Name);
      row.Add(sqlTable.SchemaName);
      row.Add(sqlTable.PrincipalName);
      row.Add(sqlTable.Partitioned);
      row.Add(sqlTable.CreateDate);
      row.Add(sqlTable.ModifyDate);
      row.Add(sqlTable.Filegroup);
      // Under SqlServerInformation's encoding, 10000000 is version 10.0 build 0; older servers get
      // two fewer values, just as the schema gets two fewer columns.
      if (sqlTable.ServerInformation.ServerVersionNumber >= 10000000)
      {
        row.Add(sqlTable.ChangeTracking);
        row.Add(sqlTable.LockEscalation);
      }
      return row.ToArray();
    }

    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      IList<SummaryPropertyColumn> propertyColumnList = new List<SummaryPropertyColumn>();
      propertyColumnList.Add(new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)));
      propertyColumnList.Add(new SummaryPropertyColumn(null, typeof (Image), 16 /*0x10*/));
      propertyColumnList.Add(new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200));
      propertyColumnList.Add(new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200));
      propertyColumnList.Add(new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100));
      propertyColumnList.Add(new SummaryPropertyColumn(GlossaryRes.Partitioned, typeof (bool), 70));
      propertyColumnList.Add(new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof (DateTime), 70));
      propertyColumnList.Add(new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof (DateTime), 70));
      IServerInformation serverInformation;
      // The server comes from either a single object or a collection; any other kind of object
      // makes the cast in the else branch throw.
      if (c is IDbObject)
        serverInformation = ((IDbObject) c).ServerInformation;
      else
        serverInformation = ((IDbObjectCollection) c).ServerInformation;
      // Filegroup sits at index 8 whatever the version, as it does in GetDataRow.
      propertyColumnList.Add(new SummaryPropertyColumn(MsSqlSR.Filegroup, typeof (string), 100));
      if (serverInformation.ServerVersionNumber >= 10000000)
      {
        propertyColumnList.Add(new SummaryPropertyColumn(MsSqlSR.ChangeTracking, typeof (bool), 100));
        propertyColumnList.Add(new SummaryPropertyColumn("LOCK_ESCALATION", typeof (string), 100));
      }
      return propertyColumnList;
    }

    public override ISummaryObject GetChild(ISummaryObject c, string childType)
    {
      SqlTable sqlTable = (SqlTable) c;
      // Only "Statistics" is handled here; every other child type goes to the base controller.
      return childType == "Statistics" ? sqlTable.Statistics : base.GetChild(c, childType);
    }

    protected override ISummaryProperties GetProperties(
      ISummaryObject c,
      bool previewMode,
      IAsyncOperation waiter,
      OnStartInternalOperationHandler execCallback)
    {
      SqlTable sqlTable = (SqlTable) c;
      ISummaryProperties properties = base.GetProperties(c, previewMode, waiter, execCallback);
      // First throws InvalidOperationException unless some entry's first item is the table's
      // Constraints collection.
      properties.Values.Remove(properties.Values.First<IList>(item => item[0] == sqlTable.Constraints));
      // Each entry has the same shape (object, image, caption, count); index 1 places keys right
      // after the first entry, and the other constraints follow them at index 2.
      properties.Values.Insert(1, new object[4]
      {
         sqlTable.Keys,
         this.GetImage( sqlTable.Keys),
         GlossaryRes.Keys,
          sqlTable.Keys.Count
      });
      properties.Values.Insert(2, new object[4]
      {
         sqlTable.ConstraintsWithoutKeys,
         this.GetImage( sqlTable.ConstraintsWithoutKeys),
         GlossaryRes.Constraints,
          sqlTable.ConstraintsWithoutKeys.Count
      });
      return properties;
    }
  }
}
