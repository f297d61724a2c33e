/*
 * Supplies the summary grid for SQL Server plan guides. GetDataRow returns eight values: object,
 * image, name, schema, scope label, disabled flag text and the two dates. They come in the same
 * order as the eight columns GetPropertySchema declares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class PlanGuideController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlPlanGuide planGuide = (SqlPlanGuide)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(planGuide);
			list.Add(GetImage(planGuide));
			list.Add(planGuide.Name);
			list.Add(planGuide.SchemaName);

			// Turns the scope enum into a localized label. Any value outside the four listed cases
			// falls back to the None label.
			switch (planGuide.ScopeType)
			{
				case (PlanGuideScopeType.None):
					list.Add(DbObjectSqlSR.PlanGuideScopeType_None);
					break;
				case (PlanGuideScopeType.OBJECT):
					list.Add(DbObjectSqlSR.PlanGuideScopeType_OBJECT);
					break;
				case (PlanGuideScopeType.SQL):
					list.Add(DbObjectSqlSR.PlanGuideScopeType_SQL);
					break;
				case (PlanGuideScopeType.TEMPLATE):
					list.Add(DbObjectSqlSR.PlanGuideScopeType_TEMPLATE);
					break;
				default:
					list.Add(DbObjectSqlSR.PlanGuideScopeType_None);
					break;
			}

			// The flag is stored as text, "True" or "False" from Boolean.TrueString and
			// FalseString, because its column is declared as a string of width 40. For example, a
			// disabled guide shows True.
			list.Add(planGuide.IsDisabled ? Boolean.TrueString : Boolean.FalseString);
			list.Add(planGuide.CreateDate);
			list.Add(planGuide.ModifyDate);

			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name ,typeof(string), 200),
				new SummaryPropertyColumn(GlossaryRes.Schema, typeof(string), 200),
				new SummaryPropertyColumn(DbObjectSqlSR.PlanGuideScopeType, typeof(string)),
				new SummaryPropertyColumn(DbObjectSqlSR.PlanGuideIsDiabled, typeof(string), 40),
				new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 70),
				new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70)
			};
		}
	}
}
