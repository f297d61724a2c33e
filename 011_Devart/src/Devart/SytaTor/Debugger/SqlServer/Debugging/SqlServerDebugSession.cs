/*
 * Connects the editor's debugger to SQL Server's built-in T-SQL debugging through COM. Initialize
 * runs sp_enable_sql_debug on the session's command, unmarshals the returned bytes into an
 * IHostDebugServerInstance and registers this object with it under the current machine name and
 * process id. The server then calls back OnMatch, which wraps each offered IHostDebug in a
 * SqlDebugSessionManager and keeps it as a candidate. AttachTo keeps only the candidate whose
 * SessionId equals the target; from then on breakpoints, stepping, breaks and variable reads and
 * writes go to that providerDebugger, whose events are forwarded to the base session, until Detach
 * releases both it and the server registration.
 */
using Devart;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Debugger.SqlServer;
using Devart.SytaTor.Debugger.SqlServer.Debugging;
using Devart.SytaTor.Debugger.SqlServer.Interop;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.SafeHandle;
using Devart.Shell.Common.Utils;
using Devart.Shell.Core.Interfaces.Services.Debugger;
using Devart.Shell.Debugger;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
	internal class SqlServerDebugSession : Devart.SytaTor.Debugger.DebugSession, IHostDebugDebuggerInstance
	{
		private DebugContext context;

		private string machineName;

		private uint pid;

		/// <summary>
		/// Registration handle returned by Register; Detach must pass the same value to Unregister.
		/// </summary>
		private uint cookie;

		private uint serverPid;

		/// <summary>
		/// Candidates created by OnMatch, held only until AttachTo picks one and disposes the
		/// others.
		/// </summary>
		private List<SqlDebugSessionManager> debuggers = new List<SqlDebugSessionManager>();

		private IHostDebugServerInstance serverDebugger;

		/// <summary>
		/// Null until AttachTo succeeds and again after Detach; the breakpoint and statement
		/// methods check it, while the continue, break and variable calls assume it is set.
		/// </summary>
		private SqlDebugSessionManager providerDebugger;

		private IDataTypeHelper dataTypeHelper;

		public SqlServerDebugSession(DebugContext context, DebugUtils utils)
			: base(context.ConnectionSupport, utils)
		{
			this.context = context;
			machineName = Environment.MachineName;
			pid = (uint)Process.GetCurrentProcess().Id;
			dataTypeHelper = ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<IDataTypeHelper>();
		}

		/// <summary>
		/// Logs the raw bytes in hex, then reads bytes 8 to 23 as a GUID; an array shorter than 24
		/// bytes makes Array.Copy throw.
		/// </summary>
		private void TraceDebuggerBytes(byte[] bytes)
		{
			string text = MiscUtils.ToHex(bytes, true);
			WriteTrace("Retrieved Debugger Bytes: " + text);
			byte[] array = new byte[16];
			Array.Copy(bytes, 8, array, 0, array.Length);
			Guid guid = new Guid(array);
			WriteTrace("Retrieved Debugger GUID: " + guid);
		}

		/// <summary>
		/// Seek with offset 0 and origin 1 (current) only writes the current position into the
		/// 8-byte buffer. When that position is not 0, the stream is rewound with origin 0 (start),
		/// so every unmarshal attempt, including the retry, reads the data from its first byte.
		/// </summary>
		private void ResetStreamPosition(IStream stream)
		{
			using SafeHGlobalHandle safeHGlobalHandle = (SafeHGlobalHandle)Marshal.AllocHGlobal(8);
			stream.Seek(0L, 1, (IntPtr)safeHGlobalHandle);
			if ((ulong)Marshal.PtrToStructure((IntPtr)safeHGlobalHandle, typeof(ulong)) != 0L)
			{
				stream.Seek(0L, 0, (IntPtr)safeHGlobalHandle);
			}
		}

		private uint UnmarshalInterface(IStream stream, Guid interfaceId, out object debugObject)
		{
			WriteTrace("IHostDebugServerInstance GUID: " + interfaceId);
			ResetStreamPosition(stream);
			return NativeMethods.CoUnmarshalInterface(stream, ref interfaceId, out debugObject);
		}

		/// <summary>
		/// Gets the server's debug object as marshaled interface bytes from an output parameter,
		/// turns them into a COM stream and unmarshals them.
		/// </summary>
		private IHostDebugServerInstance RetrieveServerDebugger()
		{
			WriteTrace("Start RetrieveServerDebugger");
			SqlParameter sqlParameter = (SqlParameter)command.CreateParameter();
			sqlParameter.ParameterName = "@v";
			sqlParameter.SqlType = SqlType.VarBinary;
			// The InputOutput varbinary parameter starts as NULL and receives up to 8000 bytes of
			// marshaled interface data.
			sqlParameter.Size = 8000;
			sqlParameter.Direction = ParameterDirection.InputOutput;
			sqlParameter.Value = SqlBinary.Null;
			command.CommandText = "EXEC sp_enable_sql_debug @v out;";
			command.Parameters.Add(sqlParameter);
			command.ExecuteNonQuery();
			WriteTrace("@v is " + sqlParameter.Value.GetType());
			byte[] bytes = (byte[])sqlParameter.Value;
			TraceDebuggerBytes(bytes);
			IStream stream = null;
			IntPtr intPtr = Marshal.AllocHGlobal(bytes.Length);
			WriteTrace("NativeDebuggerHandle: " + intPtr);
			Marshal.Copy(bytes, 0, intPtr, bytes.Length);
			WriteTrace("Copy result to NativeDebuggerHandle");
			// Passing true hands the HGLOBAL to the stream, which frees it on release, so the
			// memory is not freed here.
			uint num = NativeMethods.CreateStreamOnHGlobal(intPtr, true, out stream);
			if (num != 0)
			{
				throw new DebugException(string.Format(MsSqlSR.DebuggerError_NativeMethodCall, "CreateStreamOnHGlobal", num), SpecialHelpKeywords.DebuggerRequirements);
			}
			object debugObject;
			Guid interfaceId = typeof(IHostDebugServerInstance).GUID;
			string text = MiscUtils.ToHex(interfaceId.ToByteArray(), true);
			num = UnmarshalInterface(stream, interfaceId, out debugObject);
			// A first attempt that fails with this specific HRESULT is retried with Guid.Empty as
			// the interface id; any other non-zero result goes straight to the exception below.
			if (num == 2147746132u)
			{
				num = UnmarshalInterface(stream, Guid.Empty, out debugObject);
			}
			if (num != 0)
			{
				throw new DebugException(string.Format(MsSqlSR.DebuggerError_NativeMethodCall, "CoUnmarshalInterface", num), SpecialHelpKeywords.DebuggerRequirements);
			}
			WriteTrace("ServerDebugger retrieved. DebugServerObject: NotNull - {0}; Is IHostDebugServerInstance - {1}", debugObject != null, debugObject is IHostDebugServerInstance);
			return (IHostDebugServerInstance)debugObject;
		}

		private void SubscribeEvents(SqlDebugSessionManager debugger, bool subscribe)
		{
			if (debugger == null)
			{
				return;
			}
			if (subscribe)
			{
				debugger.DebugSessionBreak += OnProviderBreak;
				debugger.DebugError += OnProviderError;
				debugger.StackFramePushed += OnProviderStackFramePushed;
			}
			else
			{
				debugger.DebugSessionBreak -= OnProviderBreak;
				debugger.DebugError -= OnProviderError;
				debugger.StackFramePushed -= OnProviderStackFramePushed;
			}
		}

		private void OnProviderBreak(object sender, DebugSessionBreakEventArgs e)
		{
			OnBreak(e);
		}

		private void OnProviderError(object sender, DebugErrorEventArgs e)
		{
			OnError(e);
		}

		private void OnProviderStackFramePushed(object sender, StackFramePushedEventArgs e)
		{
			OnStackFramePushed(e);
		}

		public override void BeforeStatementExecute(DebugStatementInfo statementInfo)
		{
			base.BeforeStatementExecute(statementInfo);
			if (providerDebugger != null)
			{
				providerDebugger.SetStatementInfo(statementInfo);
			}
		}

		public override void AfterStatementExecute(DebugStatementInfo statementInfo)
		{
			base.AfterStatementExecute(statementInfo);
			if (providerDebugger != null)
			{
				providerDebugger.SetStatementInfo(null);
			}
		}

		public override void Initialize()
		{
			lock (syncObject)
			{
				// Runs under syncObject so that no OnMatch callback is handled before cookie and
				// serverPid are stored.
				base.Initialize();
				try
				{
					serverDebugger = RetrieveServerDebugger();
					WriteTrace("Start DebugServer.Register");
					// Passes this session as the callback object; the server later calls OnMatch
					// and Ping on it.
					uint num = serverDebugger.Register(machineName, pid, this, false, out cookie, out serverPid);
					WriteTrace("Initialize(){0}{1}hostDebugServer.Register result = {2};{0}{1}serverCookie = {3};{0}{1}serverPid = {4};", "\r\n", "\t", num, cookie, serverPid);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
					// Any failure, COM or SQL, is traced and turned into the single
					// UnableAttachDebugger error.
					throw new DebugException(MsSqlSR.UnableAttachDebugger, ex, SpecialHelpKeywords.DebuggerRequirements);
				}
			}
		}

		public override void AttachTo(object target)
		{
			lock (syncObject)
			{
				// The target must be a boxed short session id; any other type throws
				// InvalidCastException here.
				short sPID = (short)target;
				foreach (SqlDebugSessionManager item in debuggers)
				{
					if (item.SessionId != sPID)
					{
						item.Dispose();
						continue;
					}
					providerDebugger = item;
					SubscribeEvents(providerDebugger, subscribe: true);
				}
				// After this loop the list is empty: non-matching managers are disposed and the
				// chosen one is reachable only through providerDebugger.
				debuggers.Clear();
				if (providerDebugger == null)
				{
					throw new DebugException(MsSqlSR.UnableAttachDebugger, SpecialHelpKeywords.DebuggerRequirements);
				}
			}
		}

		public override void CauseBreak()
		{
			providerDebugger.Break();
		}

		/// <summary>
		/// Events are unsubscribed before Dispose so the disposed manager cannot raise into this
		/// session. An Unregister failure is only traced, so ReleaseComObject and clearing the
		/// field still happen.
		/// </summary>
		public override void Detach()
		{
			if (providerDebugger != null)
			{
				SubscribeEvents(providerDebugger, subscribe: false);
				providerDebugger.Dispose();
				providerDebugger = null;
			}
			if (serverDebugger != null)
			{
				try
				{
					serverDebugger.Unregister(cookie);
				}
				catch (Exception ex)
				{
					WriteTrace("Method Detach. Unregister threw exception.");
					Tracer.WriteException(ex);
				}
				Marshal.ReleaseComObject(serverDebugger);
				serverDebugger = null;
			}
		}

		/// <summary>
		/// Converts a raw symbol into a display variable. Text symbols point to a UTF-16 string,
		/// and they are hidden only when they are system types outside the Clr and Other
		/// categories. Binary symbols are a COM IHostDebugBinary whose bytes are copied out and
		/// shown either as UTF-16 text or as prefixed hex. Any other symbol type gets a null value
		/// and size 0.
		/// </summary>
		private DebugVariable CreateDebugVariable(DebugSymbol symbol)
		{
			int num = 0;
			string text = null;
			bool isVisible = true;
			if (symbol.SymbolType == DebugSymbolType.Text)
			{
				text = Marshal.PtrToStringUni(symbol.Value);
				num = text.Length;
				isVisible = !dataTypeHelper.IsSystemType(symbol.TypeName) || dataTypeHelper.IsInCategory(symbol.TypeName, "ClrCategory", "OtherCategory");
			}
			else if (symbol.SymbolType == DebugSymbolType.Binary)
			{
				IHostDebugBinary hostDebugBinary = Marshal.GetTypedObjectForIUnknown(symbol.Value, typeof(IHostDebugBinary)) as IHostDebugBinary;
				hostDebugBinary.GetSize(out var pdwSize);
				using SafeHGlobalHandle safeHGlobalHandle = (SafeHGlobalHandle)Marshal.AllocHGlobal((int)pdwSize);
				hostDebugBinary.Get(0uL, pdwSize, (IntPtr)safeHGlobalHandle, out var pdwGot);
				// The array is sized by pdwGot, the count actually read, which may be smaller than
				// the requested pdwSize.
				byte[] array = new byte[(int)pdwGot];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = Marshal.ReadByte((IntPtr)safeHGlobalHandle, i);
				}
				if (dataTypeHelper.IsInCategory(symbol.TypeName, "TextAssignedCategory"))
				{
					text = Encoding.Unicode.GetString(array);
					num = text.Length;
				}
				else
				{
					text = MiscUtils.ToHexWithPrefix(array);
					num = array.Length;
				}
			}
			// The size stored here (characters for text, bytes for hex) is later used by the
			// expression provider as the length in DECLARE.
			SqlServerDebugSymbol data = new SqlServerDebugSymbol(symbol, num);
			return new DebugVariable(symbol.Name, text, symbol.TypeName, data, isVisible);
		}

		/// <summary>
		/// Only text symbols can be written; any other type yields null, which makes
		/// InternalSetVariable do nothing.
		/// </summary>
		private SafeHGlobalHandle AllocateValue(SqlServerDebugSymbol symbolData, string value)
		{
			if (symbolData.SymbolType == DebugSymbolType.Text)
			{
				return (SafeHGlobalHandle)Marshal.StringToHGlobalUni(value);
			}
			return null;
		}

		protected override void InternalContinue(StepKind stepKind)
		{
			lock (syncObject)
			{
				providerDebugger.Continue(stepKind);
			}
		}

		/// <summary>
		/// Loads the frame's variables through GetVariables first, then looks up the name among
		/// them.
		/// </summary>
		protected override DebugVariable InternalGetVariable(string name, int frameIndex)
		{
			GetVariables(frameIndex);
			return GetVariable(name, frameIndex);
		}

		protected override IEnumerable<DebugVariable> InternalGetVariables(int frameIndex)
		{
			lock (syncObject)
			{
				List<DebugVariable> variables = new List<DebugVariable>();
				// A null symbol list yields an empty variable list rather than null.
				IList<DebugSymbol> symbols = providerDebugger.GetSymbols(frameIndex);
				if (symbols != null)
				{
					foreach (DebugSymbol item in symbols)
					{
						DebugVariable debugVariable = CreateDebugVariable(item);
						variables.Add(debugVariable);
					}
				}
				return variables;
			}
		}

		protected override void InternalSetVariable(DebugVariable variable, int frameIndex, string value)
		{
			lock (syncObject)
			{
				Guard.ArgumentNotNull(variable, "variable");
				SqlServerDebugSymbol sqlSymbol = (SqlServerDebugSymbol)variable.Data;
				using SafeHGlobalHandle safeHGlobalHandle = AllocateValue(sqlSymbol, value);
				if (safeHGlobalHandle != null)
				{
					DebugSymbol symbol = default(DebugSymbol);
					symbol.Name = sqlSymbol.Name;
					symbol.Properties = sqlSymbol.Properties;
					symbol.TypeName = sqlSymbol.TypeName;
					symbol.SymbolType = sqlSymbol.SymbolType;
					// The handle stays alive until the using block ends, so the unmanaged string
					// is still valid during SetSymbol.
					symbol.Value = (IntPtr)safeHGlobalHandle;
					providerDebugger.SetSymbol(symbol, frameIndex);
				}
			}
		}

		public override void AddBreakpoint(IBreakpoint breakpoint)
		{
			if (providerDebugger != null)
			{
				providerDebugger.AddBreakpoint(breakpoint);
			}
		}

		public override void RemoveBreakpoint(IBreakpoint breakpoint)
		{
			if (providerDebugger != null)
			{
				providerDebugger.RemoveBreakpoint(breakpoint);
			}
		}

		public override Point ValidateBreakpointPosition(Point point, string ProcedureText)
		{
			if (providerDebugger == null)
			{
				return point;
			}
			return providerDebugger.ValidateBreakpointPosition(point, ProcedureText);
		}

		/// <summary>
		/// Server callback. A debug object is accepted only when it targets this machine and
		/// process and no provider is attached yet. Otherwise the out object is null. Accepted
		/// objects are wrapped and queued for AttachTo.
		/// </summary>
		public void OnMatch(string machineName, uint pid, object DebugObject, out object DoubleProxyDebugObject)
		{
			lock (syncObject)
			{
				if (this.machineName == machineName && this.pid == pid && providerDebugger == null)
				{
					SqlDebugSessionManager item = new SqlDebugSessionManager((IHostDebug)DebugObject, command, context);
					debuggers.Add(item);
					DoubleProxyDebugObject = item;
				}
				else
				{
					DoubleProxyDebugObject = null;
				}
			}
		}

		/// <summary>
		/// Server liveness callback; it does nothing.
		/// </summary>
		public void Ping()
		{
		}
	}
}
