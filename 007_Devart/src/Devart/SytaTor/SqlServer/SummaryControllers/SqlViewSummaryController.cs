/*
 * Builds the summary grid for SQL Server views. GetPropertySchema declares eight columns and
 * GetDataRow returns one row per view with its values in the same order, so a column added or
 * moved in one must be matched in the other. GetChild adds a Statistics child on top of the
 * children the base view controller gives.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SqlServer.SummaryControllers
{
  internal class SqlViewSummaryController : DbViewSummaryController
  {
    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // The cast throws InvalidCastException for any other object type, so callers must pass a
      // SqlView.
      SqlView sqlView = (SqlView) c;
      return new ArrayList()
      {
         sqlView,
         this.GetImage( sqlView),
         sqlView.Name,
         sqlView.SchemaName,
         sqlView.PrincipalName,
         sqlView.CreateDate,
         sqlView.ModifyDate,
         sqlView.IsEncrypted
      }.ToArray();
    }

    /// <summary>
    /// Column 0 has no caption string and no size and carries the object itself, and the image
    /// column has a null caption.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c) => new SummaryPropertyColumn[8]
    {
      new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
      new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
      new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
      new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
      new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100),
      new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof (DateTime), 70),
      new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof (System.DateTime), 70),
      new SummaryPropertyColumn(MsSqlSR.Encrypted, typeof (bool), 70)
    };

    public override ISummaryObject GetChild(ISummaryObject c, string command)
    {
      SqlView sqlView = (SqlView) c;
      // Only the exact, case-sensitive command "Statistics" is handled here, and any other command
      // goes to the base controller.
      if (command == "Statistics")
        return sqlView.Statistics;
      return base.GetChild(c, command);
    }
  }
}
