using System.Drawing;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Starts debugging a database object (a procedure or function chosen in the debug wizard), as the wizard and its
	/// compile operation call it.
	/// </summary>
	public static class DebugObjectExtensions
	{
		/// <summary>
		/// Steps into the object in its provider's container, with the debugger that the program exports ([Debugger]),
		/// from no initial breakpoint.
		/// </summary>
		public static void StartDebugObject(this IDebuggerService debugger, IDbObject dbObject)
		{
			IExportDefinition export = ServiceManager.GetService<IMefService>().GetExports<IDebugger>().First();
			debugger.StartDebug(new DebugTarget(ServiceManager.GetContainer(dbObject.ConnectionSupport.Provider),
				new System.Guid(export.GetProperty<string>("Id")), StepKind.Into, Point.Empty, DebugTargetType.Object, dbObject));
		}
	}
}
