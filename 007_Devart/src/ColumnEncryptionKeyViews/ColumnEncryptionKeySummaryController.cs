/*
 * Builds the summary-grid row and column schema for a SQL Server column encryption key. GetDataRow
 * returns five values: the key object, its icon, its name, its create date and its modify date.
 * These pair by position with the five columns from GetPropertySchema, so adding or reordering a
 * value means changing the column at the same index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace ColumnEncryptionKeyViews
{
    internal class ColumnEncryptionKeySummaryController : DbObjectSummaryController
    {
        protected override Guid Provider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Constants.SqlProviderId;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object[] GetDataRow(ISummaryObject @object)
        {
            // The direct cast throws InvalidCastException if the controller is handed any summary
            // object other than a SqlColumnEncryptionKey.
            SqlColumnEncryptionKey sqlColumnEncryptionKey = (SqlColumnEncryptionKey)@object;
            return new ArrayList
            {
                sqlColumnEncryptionKey,
                base.GetImage(sqlColumnEncryptionKey),
                sqlColumnEncryptionKey.Name,
                sqlColumnEncryptionKey.CreateDate,
                sqlColumnEncryptionKey.ModifyDate
            }.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject @object)
        {
            return new SummaryPropertyColumn[]
            {
                new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
                new SummaryPropertyColumn(null, typeof(Image), 16),
                new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
                new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 20),
                new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 20)
            };
        }
    }
}
