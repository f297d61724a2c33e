/*
 * Debug wizard for SQL Server objects. Executing it only raises ExecutionDone with empty
 * arguments. It maps the "PageObjectDebug" page to the DebuggingParameters step and defers to the
 * base class for every other page.
 */
using System;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Wizards;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.SqlServer
{
	internal class SqlServerDebugWizard : DebugWizard
	{
        public SqlServerDebugWizard(IIocContainer container)
			: base(container)
		{
		}

		protected override void DoExecuteInternal()
		{
			OnExecutionDone(new WizardExecutionDoneEventArgs());
		}
		public override Predicate<IDbObject> DbObjectsFilter
		{
			get
			{
				// An object qualifies when CanDebug holds for it taken as a SqlProcedure, or
				// CanLaunchDebug holds for it taken as a SqlFunction.
				return dbObject =>
					(dbObject as SqlProcedure).CanDebug() ||
					(dbObject as SqlFunction).CanLaunchDebug();
			}
		}
		protected override UISequenceSteps GetUISequenceStep(string pageId)
		{
			if (pageId == "PageObjectDebug")
				return UISequenceSteps.DebuggingParameters;

			return base.GetUISequenceStep(pageId);
		}
		protected override bool CanShowPage(bool onFinish, string pageId, string nextPageId)
		{
			// On Finish, the move from "PageObjectDebug" to "PageProgress" is refused here; any
			// other combination falls through to the base rule.
			if (onFinish && pageId == "PageObjectDebug" && nextPageId == "PageProgress")
				return false;
			return base.CanShowPage(onFinish, pageId, nextPageId);
		}
	}
}
