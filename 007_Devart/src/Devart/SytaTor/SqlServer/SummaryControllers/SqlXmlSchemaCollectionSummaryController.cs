/*
 * Builds the summary grid for SQL Server XML schema collections: five columns from
 * GetPropertySchema, matched position by position by the five values GetDataRow returns for one
 * collection. It adds no child commands of its own.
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
  internal class SqlXmlSchemaCollectionSummaryController : DbObjectSummaryController
  {
    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // A non-collection object makes this cast throw InvalidCastException.
      SqlXmlSchemaCollection xmlSchemaCollection = (SqlXmlSchemaCollection) c;
      return new ArrayList()
      {
         xmlSchemaCollection,
         this.GetImage( xmlSchemaCollection),
         xmlSchemaCollection.Name,
         xmlSchemaCollection.SchemaName,
         xmlSchemaCollection.PrincipalName
      }.ToArray();
    }

    /// <summary>
    /// Index 0 holds the object and index 1 its image, the same leading pair as the view grid.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c) => new SummaryPropertyColumn[5]
    {
      new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
      new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
      new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
      new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
      new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100)
    };
  }
}
