/*
 * Lists the variables visible in a paused SQL Server debug session. It asks the host debug
 * interface for the symbols of the current frame and wraps each one as a DebugVariableInfo. A
 * context of another type, or one that is not paused, yields an empty list.
 */
using System.Collections.Generic;
using System.Data;

using Devart.SytaTor.Resources.SqlServer;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.SqlServer
{
	public class ExpressionProvider : BasicExpressionProvider
	{
		public override IEnumerable<IVariable> GetAvailableSymbols(IDebugContext context)
		{
			var debugContext = context as SqlServerDebugContext;
			if (debugContext == null)
				return new List<IVariable>();

			if (debugContext.IsExecutionPaused)
			{
				uint procid = debugContext.DebugCtx.ProcId;
				uint batchid = debugContext.DebugCtx.BatchId;
				uint nestedLevel = debugContext.DebugCtx.NestedLevel;

				// ProcId and BatchId are passed as the bid and wid arguments, in that order.
				SqlServerDebugContext.GetHostDebug().GetSyms(procid, batchid, nestedLevel, out var symbolCount, out var symbols);

				var foundSymbols =
					new ptr(symbols).AsArray<DebugSymbol>(symbolCount);

				var list = new List<IVariable>();
				foreach (var variable in foundSymbols)
				{
					SqlDbType dbType = SqlDbType.NVarChar;
					// Any symbol whose type name ends in "table", in any letter case, gets no
					// entry at all.
					if (variable.TypeName.EndsWith("table", System.StringComparison.CurrentCultureIgnoreCase))
						continue;
					try
					{
						// If the type name cannot be converted, the exception is swallowed and
						// dbType stays at NVarChar.
						dbType = SqlDbTypeExtensions.FromDataDotMetadata(variable.TypeName);
					}
					catch
					{ }
					list.Add(new DebugVariableInfo(variable.Name, dbType, true, null, (context as SqlServerDebugContext), 0));
				}

				return list;
			}
			else
			{
				return new List<IVariable>();
			}
		}
	}
}
