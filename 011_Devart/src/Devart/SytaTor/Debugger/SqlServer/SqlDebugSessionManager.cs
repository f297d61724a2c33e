/*
 * Mirrors a SQL Server debug session driven by host callbacks. Push and PushDynamic add frames for
 * routines and dynamic batches to a local call stack, and Pop removes them. Step decides whether
 * to resume on its own (a pending step-out or a disabled breakpoint) or to raise DebugSessionBreak
 * with a call stack read from the host's native frame array. Public commands (Continue, Break,
 * symbols, breakpoints) address the host through the batch id, worker id and nesting level of a
 * stack frame. Most access to callStack, stepKind, stepOutLevel and statementInfo happens under
 * syncRoot. Events are ignored until SetStatementInfo supplies non-null info.
 */
using CallStack = ReverseCollections.ReverseStack;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.SafeHandle;
using Devart.Shell.Debugger;
using Wintellect.PowerCollections;

namespace Devart.SytaTor.Debugger.SqlServer
{
	internal class SqlDebugSessionManager : IHostDebugEvent, IDisposable
	{
		/// <summary>
		/// The name converter comes from the SQL provider's container. stepKind starts from the
		/// context's InitialStep, so any value other than Go makes the first pushed frame request
		/// an async break.
		/// </summary>
		public SqlDebugSessionManager(IHostDebug hostDebug, IDbCommand command, IDebugContext debugContext)
		{
			this.hostDebug = hostDebug;
			this.command = command;
			this.nameConverter = ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<ISchemaObjectNameConverter>(new object[0]);
			this.debugContext = debugContext;
			this.stepKind = debugContext.InitialStep;
		}

		/// <summary>
		/// Raised from Step once execution has really stopped; it carries the break reason and the
		/// rebuilt call stack.
		/// </summary>
		public event EventHandler<DebugSessionBreakEventArgs> DebugSessionBreak;

		/// <summary>
		/// Raised synchronously through RaiseError when a host callback handler catches an
		/// exception.
		/// </summary>
		public event EventHandler<DebugErrorEventArgs> DebugError;

		/// <summary>
		/// Raised after Push or PushDynamic attaches frame info and source to a new frame, before
		/// invalid breakpoints are retried.
		/// </summary>
		public event EventHandler<Devart.Shell.Core.Interfaces.Services.Debugger.StackFramePushedEventArgs> StackFramePushed;

		/// <summary>
		/// When false, Push, PushDynamic, Step, Pop and Trace return at once, while the connection,
		/// batch and worker notices are still logged. SetStatementInfo sets it.
		/// </summary>
		public bool ProcessDebugEvents
		{
			get
			{
				return this.processDebugEvents;
			}
			set
			{
				this.processDebugEvents = value;
			}
		}

		/// <summary>
		/// Holds the spid reported by the last NewConnection callback.
		/// </summary>
		public int SessionId
		{
			get
			{
				return this.sessionId;
			}
			private set
			{
				this.sessionId = value;
			}
		}

		private static void Log(string format, params object[] args)
		{
			string text = string.Format(format, args);
			text = "DebugSessionManager >> " + text;
			Tracer.WriteLine(text);
		}

		/// <summary>
		/// The stored info sets the origin position for dynamic batch sources (see
		/// CurrentStatementPosition). Passing null turns event processing off. The flag itself is
		/// set outside the lock.
		/// </summary>
		public void SetStatementInfo(DebugStatementInfo statementInfo)
		{
			lock (this.syncRoot)
			{
				this.statementInfo = statementInfo;
			}
			this.ProcessDebugEvents = (this.statementInfo != null);
		}

		/// <summary>
		/// Resumes the batch and worker of the top frame using the mapped host step mode. It relies
		/// on the stack holding a frame. The kind is remembered because later Push, PushDynamic and
		/// Step calls compare against it.
		/// </summary>
		public void Continue(StepKind kind)
		{
			lock (this.syncRoot)
			{
				CallStackFrame frame = this.callStack.Peek();
				this.stepKind = kind;
				this.hostDebug.Continue(frame.GetBid(), frame.GetWid(), this.GetStepMode(kind));
			}
		}

		/// <summary>
		/// Switching to Into makes the next pushed first frame break even if nothing is running
		/// yet. The host break request is sent only when a frame exists to address.
		/// </summary>
		public void Break()
		{
			lock (this.syncRoot)
			{
				this.stepKind = StepKind.Into;
				if (this.callStack.GetCount() > 0)
				{
					CallStackFrame frame = this.callStack.Peek();
					this.hostDebug.AsyncBreak(frame.GetBid(), frame.GetWid());
				}
			}
		}

		private void RaiseError(Exception exception, DebugErrorType errorType = DebugErrorType.Debuggee)
		{
			EventUtils.FireSync<DebugErrorEventArgs>(this.DebugError, this, new DebugErrorEventArgs(errorType, exception));
		}

		/// <summary>
		/// Index lookup into the shared stack. Callers hold syncRoot.
		/// </summary>
		private CallStackFrame GetFrame(int index)
		{
			return this.callStack.GetItem(index);
		}

		/// <summary>
		/// Matches the breakpoint's document moniker against the moniker built from each frame's
		/// info with this session's context, and returns the first match in enumeration order. When
		/// nothing matches it returns null, and the add and remove calls do nothing.
		/// </summary>
		private CallStackFrame FindFrame(IBreakpoint breakpoint)
		{
			string documentMoniker = breakpoint.GetDocumentMoniker();
			foreach (CallStackFrame frame in this.callStack)
			{
				string moniker = DebugUtils.GenerateMoniker(frame.GetFrameInfo(), this.debugContext);
				if (documentMoniker == moniker)
				{
					return frame;
				}
			}
			return null;
		}

		/// <summary>
		/// The host returns a count and a pointer to packed DebugSymbol structs, which ReadStructs
		/// copies out. The result is null when the frame is missing or the host reports zero
		/// symbols or a null pointer.
		/// </summary>
		public IList<DebugSymbol> GetSymbols(int frameIndex)
		{
			IList<DebugSymbol> result = null;
			lock (this.syncRoot)
			{
				CallStackFrame frame = this.GetFrame(frameIndex);
				if (frame != null)
				{
					ushort count;
					IntPtr symbols;
					this.hostDebug.GetSyms(frame.GetBid(), frame.GetWid(), frame.GetNlvl(), out count, out symbols);
					result = ReadStructs<DebugSymbol>(count, symbols);
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the symbol back for the frame's batch, worker and nesting level. A missing frame
		/// is ignored silently.
		/// </summary>
		public void SetSymbol(DebugSymbol symbol, int frameIndex)
		{
			lock (this.syncRoot)
			{
				CallStackFrame frame = this.GetFrame(frameIndex);
				if (frame != null)
				{
					this.hostDebug.SetSym(frame.GetBid(), frame.GetWid(), frame.GetNlvl(), ref symbol);
				}
			}
		}

		public void AddBreakpoint(IBreakpoint breakpoint)
		{
			lock (this.syncRoot)
			{
				CallStackFrame frame = this.FindFrame(breakpoint);
				if (frame != null)
				{
					this.SetBreakpoint(breakpoint, frame, true);
				}
			}
		}

		public void RemoveBreakpoint(IBreakpoint breakpoint)
		{
			lock (this.syncRoot)
			{
				CallStackFrame frame = this.FindFrame(breakpoint);
				if (frame != null)
				{
					this.SetBreakpoint(breakpoint, frame, false);
				}
			}
		}

		/// <summary>
		/// Passing a null frame makes ValidatePosition test against the top frame. The original
		/// position comes back unchanged when no executable location matches.
		/// </summary>
		public Point ValidateBreakpointPosition(Point position, string documentMoniker)
		{
			DebugLocation? location;
			return this.ValidatePosition(position, documentMoniker, null, out location);
		}

		/// <summary>
		/// Column maps to X and line to Y. Point.Empty is the origin when no statement is set.
		/// </summary>
		private Point CurrentStatementPosition
		{
			get
			{
				if (this.statementInfo == null)
				{
					return Point.Empty;
				}
				return new Point(this.statementInfo.Column, this.statementInfo.Line);
			}
		}

		/// <summary>
		/// Each item's byte size comes from the reader, so items of different sizes can follow one
		/// another. For example, sizes 40 then 56 read items at offsets 0 and 40, and a third would
		/// start at 96. Zero count or a null pointer gives null, not an empty list.
		/// </summary>
		private static List<T> ReadItems<T>(int count, IntPtr pointer, ItemReader<T> reader)
		{
			if (count == 0 || pointer == IntPtr.Zero)
			{
				return null;
			}
			List<T> list = new List<T>(count);
			long address = pointer.ToInt64();
			int offset = 0;
			for (int j = 0; j < count; j++)
			{
				IntPtr itemPointer = new IntPtr(address + offset);
				int size;
				T item = reader(itemPointer, out size);
				list.Add(item);
				offset += size;
			}
			return list;
		}

		/// <summary>
		/// Every item has the marshalled size of T, computed once and handed to the per-item
		/// reader.
		/// </summary>
		private static List<T> ReadStructs<T>(int count, IntPtr pointer) where T : struct
		{
			if (count == 0 || pointer == IntPtr.Zero)
			{
				return null;
			}
			Type type = typeof(T);
			int structSize = Marshal.SizeOf(type);
			return ReadItems<T>(count, pointer, new ItemReader<T>((IntPtr itemPointer, out int typeSize) =>
			{
				typeSize = structSize;
				return (T)Marshal.PtrToStructure(itemPointer, type);
			}));
		}

		/// <summary>
		/// Out maps to the host's step-to-return mode and Stop to abort. Any other StepKind throws
		/// NotSupportedException.
		/// </summary>
		protected DebugStepMode GetStepMode(StepKind kind)
		{
			switch (kind)
			{
			case StepKind.Into:
				return DebugStepMode.StepInto;
			case StepKind.Over:
				return DebugStepMode.StepOver;
			case StepKind.Out:
				return DebugStepMode.StepToReturn;
			case StepKind.Go:
				return DebugStepMode.StepGo;
			case StepKind.Stop:
				return DebugStepMode.Abort;
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Snaps a position to the nearest executable location, but only when the frame's moniker
		/// (built with the global debugger context) equals the document moniker and the frame has
		/// source. A non-null location means the position is valid, and the snapped editor point is
		/// then returned. Otherwise the input position comes back and location stays null.
		/// </summary>
		private Point ValidatePosition(Point position, string documentMoniker, CallStackFrame frame, out DebugLocation? location)
		{
			location = null;
			lock (this.syncRoot)
			{
				Log("Enter ValidateBreakpointPosition", new object[0]);
				if (this.callStack.GetCount() > 0)
				{
					if (frame == null)
					{
						frame = this.callStack.Peek();
					}
					Log("stackInfo is {0}", new object[]
					{
						(frame == null) ? "null" : frame.GetDescription()
					});
					string moniker = DebugUtils.GenerateMoniker(frame.GetFrameInfo(), ServiceManager.Debugger.DebugContext);
					if (documentMoniker == moniker && frame.GetSource() != null)
					{
						location = frame.GetSource().FindNearestLocation(position);
						if (location != null)
						{
							return location.Value.EditorRange.Location;
						}
					}
				}
				if (location != null)
				{
					Log("DebugSpan is line:{0}, range:({1}, {2})", new object[]
					{
						location.Value.Span.StartLine,
						location.Value.Span.StartOffset,
						location.Value.Span.EndOffset
					});
				}
				Log("Exit ValidateBreakpointPosition", new object[0]);
			}
			return position;
		}

		/// <summary>
		/// Marshals one statement struct into unmanaged memory and passes it to the host as a
		/// one-element array. The SafeHGlobalHandle frees that memory when the using block ends.
		/// </summary>
		private void SetBreakpoints<T>(T statement, bool enable) where T : struct
		{
			using (SafeHGlobalHandle handle = (SafeHGlobalHandle)Marshal.AllocHGlobal(Marshal.SizeOf(statement.GetType())))
			{
				Marshal.StructureToPtr(statement, (IntPtr)handle, false);
				this.hostDebug.SetBreakpoints(enable, 1, (IntPtr)handle);
			}
		}

		/// <summary>
		/// The body runs through SytaTorUtils.DoOnce keyed on the settingBreakpoint field. It
		/// validates against the given frame rather than the top frame, so breakpoints in any frame
		/// on the stack can be placed.
		/// </summary>
		private void SetBreakpoint(IBreakpoint breakpoint, CallStackFrame frame, bool enable)
		{
			Log("SetBreakpoint position={0}, stackInfo={1}", new object[]
			{
				breakpoint.Location.EditorSpan,
				frame.GetDescription()
			});
			SytaTorUtils.DoOnce(ref this.settingBreakpoint, new Action(delegate
			{
				Point position = breakpoint.GetSpan().Location;
				DebugLocation? location;
				Point validPosition = this.ValidatePosition(position, breakpoint.GetDocumentMoniker(), frame, out location);
				BreakpointStatus breakpointStatus = BreakpointStatus.Invalid;
				if (location != null)
				{
					// Only enabling moves the breakpoint. The editor span is updated on the UI
					// thread through SyncInvoke when the caller is on another thread.
					if (enable && position != validPosition)
					{
						if (ServiceManager.SyncInvoke.InvokeRequired)
						{
                            ServiceManager.SyncInvoke.Invoke(new MethodInvoker(delegate
							{
								breakpoint.UpdateRuntimeSpan(location.Value.EditorRange);
							}), null);
						}
						else
						{
							breakpoint.UpdateRuntimeSpan(location.Value.EditorRange);
						}
					}
					// Routine frames are addressed by database, database id and procedure id with
					// IsDynamic false. All other frames are addressed by batch id, worker id and
					// nesting level with IsDynamic true.
					RoutineCallStackFrame routineFrame = frame as RoutineCallStackFrame;
					if (routineFrame != null)
					{
						this.SetBreakpoints<DebugRoutineStatement>(new DebugRoutineStatement
						{
							Database = routineFrame.GetDatabase(),
							IsDynamic = false,
							Dbid = routineFrame.GetDbid(),
							Prid = routineFrame.GetPrid(),
							Span = location.Value.Span
						}, enable);
					}
					else
					{
						this.SetBreakpoints<DebugScriptStatement>(new DebugScriptStatement
						{
							Bid = frame.GetBid(),
							Wid = frame.GetWid(),
							Nlvl = frame.GetNlvl(),
							Span = location.Value.Span,
							IsDynamic = true
						}, enable);
					}
					breakpointStatus = BreakpointStatus.Valid;
				}
				// Status is written only when enabling, so removing a breakpoint leaves its last
				// status as it was.
				if (enable)
				{
					breakpoint.Status = breakpointStatus;
				}
			}));
		}

		/// <summary>
		/// Called after a new frame gets source. It retries enabled breakpoints in this document
		/// that earlier failed validation, since they can now be mapped against the frame's source.
		/// </summary>
		private void RevalidateBreakpoints(CallStackFrame frame, string moniker)
		{
			ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(new Action<IBreakpoint>(delegate(IBreakpoint bpoint)
			{
				if (bpoint.Enabled && bpoint.Status == BreakpointStatus.Invalid && bpoint.GetDocumentMoniker() == moniker)
				{
					this.SetBreakpoint(bpoint, frame, true);
				}
			}));
		}

		/// <summary>
		/// Converts a host span to an editor rectangle through the frame's source. The result is
		/// Rectangle.Empty when there is no source or the span has no range.
		/// </summary>
		private Rectangle GetRange(CallStackFrame frame, DebugSpan span)
		{
			Rectangle? range = null;
			DebugSource source = frame.GetSource();
			if (source != null)
			{
				range = source.GetRange(span);
			}
			if (range == null)
			{
				return Rectangle.Empty;
			}
			return range.Value;
		}

		/// <summary>
		/// A script frame matches when its dynamic flag, batch id, worker id and nesting level all
		/// equal those in the native frame.
		/// </summary>
		private bool IsSameScriptFrame(CallStackFrame frame, DebugStackFrameScript stackFrame)
		{
			return frame != null && frame.IsDynamic() == stackFrame.ScriptStatement.IsDynamic && frame.GetBid() == stackFrame.ScriptStatement.Bid && frame.GetWid() == stackFrame.ScriptStatement.Wid && frame.GetNlvl() == stackFrame.ScriptStatement.Nlvl;
		}

		/// <summary>
		/// A routine frame matches on stack pointer, dynamic flag, database id and procedure id.
		/// The null check also rejects non-routine frames after the as-cast.
		/// </summary>
		private bool IsSameRoutineFrame(RoutineCallStackFrame frame, DebugStackFrameRoutine stackFrame)
		{
			return frame != null && frame.GetEsp() == stackFrame.Esp && frame.IsDynamic() == stackFrame.RoutineStatement.IsDynamic && frame.GetDbid() == stackFrame.RoutineStatement.Dbid && frame.GetPrid() == stackFrame.RoutineStatement.Prid;
		}

		/// <summary>
		/// The frame at the same index is tried first, with a full scan as fallback. The span
		/// always comes from the native frame, even when no local frame matches. Any object that is
		/// not a script frame is treated as a routine frame.
		/// </summary>
		private CallStackFrame MatchFrame(int index, object stackFrame, out DebugSpan span)
		{
			CallStackFrame frame = (index < this.callStack.GetCount()) ? this.callStack.GetItem(index) : null;
			if (stackFrame is DebugStackFrameScript)
			{
				DebugStackFrameScript debugStackFrameScript = (DebugStackFrameScript)stackFrame;
				if (!this.IsSameScriptFrame(frame, debugStackFrameScript))
				{
					frame = null;
					foreach (CallStackFrame candidate in this.callStack)
					{
						if (this.IsSameScriptFrame(candidate, debugStackFrameScript))
						{
							frame = candidate;
							break;
						}
					}
				}
				span = debugStackFrameScript.ScriptStatement.Span;
			}
			else
			{
				DebugStackFrameRoutine debugStackFrameRoutine = (DebugStackFrameRoutine)stackFrame;
				RoutineCallStackFrame routineFrame = frame as RoutineCallStackFrame;
				if (!this.IsSameRoutineFrame(routineFrame, debugStackFrameRoutine))
				{
					routineFrame = null;
					foreach (CallStackFrame candidate in this.callStack)
					{
						RoutineCallStackFrame candidateRoutine = candidate as RoutineCallStackFrame;
						if (this.IsSameRoutineFrame(candidateRoutine, debugStackFrameRoutine))
						{
							routineFrame = candidateRoutine;
							break;
						}
					}
				}
				frame = routineFrame;
				span = debugStackFrameRoutine.RoutineStatement.Span;
			}
			return frame;
		}

		/// <summary>
		/// The host returns packed frames whose type varies item by item. Each item is first read
		/// as the smaller struct, and its IsDynamic flag decides whether to reread it as the other
		/// type. typeSize then reports the true size, so the next item's offset stays correct. For
		/// example, if the script struct is smaller and an item has IsDynamic false, it is reread
		/// as a routine and the offset advances by the routine size.
		/// </summary>
		private Stack<ProgramInfo> GetCallStack(uint bid, uint wid)
		{
			int statementCount;
			IntPtr frames;
			this.hostDebug.GetCallstack(bid, wid, out statementCount, out frames);
			Log(string.Format("Debugger -> Get Callstack: bid = {0}, wid = {1}, statementCount = {2}", bid, wid, statementCount), new object[0]);
			Type routineType = typeof(DebugStackFrameRoutine);
			int routineSize = Marshal.SizeOf(routineType);
			Type scriptType = typeof(DebugStackFrameScript);
			int scriptSize = Marshal.SizeOf(scriptType);
			bool readScriptFirst = (scriptSize < routineSize);
			List<object> list = ReadItems<object>(statementCount, frames, new ItemReader<object>((IntPtr itemPointer, out int typeSize) =>
			{
				object obj = Marshal.PtrToStructure(itemPointer, readScriptFirst ? scriptType : routineType);
				typeSize = (readScriptFirst ? scriptSize : routineSize);
				if (readScriptFirst && !((DebugStackFrameScript)obj).ScriptStatement.IsDynamic)
				{
					obj = Marshal.PtrToStructure(itemPointer, routineType);
					typeSize = routineSize;
				}
				else if (!readScriptFirst && ((DebugStackFrameRoutine)obj).RoutineStatement.IsDynamic)
				{
					obj = Marshal.PtrToStructure(itemPointer, scriptType);
					typeSize = scriptSize;
				}
				return obj;
			}));
			List<ProgramInfo> programs = new List<ProgramInfo>(list.Count);
			for (int j = 0; j < list.Count; j++)
			{
				object stackFrame = list[j];
				DebugSpan span;
				// Native frames with no matching local frame are dropped, so the result can be
				// shorter than statementCount.
				CallStackFrame frame = this.MatchFrame(j, stackFrame, out span);
				if (frame != null)
				{
					Rectangle range = this.GetRange(frame, span);
					programs.Add(new ProgramInfo
					{
						FrameInfo = frame.GetFrameInfo(),
						Range = range
					});
				}
			}
			Log(string.Format("Debugger -> Get Callstack: callStackCount = {0}", programs.Count), new object[0]);
			// The Stack constructor pushes items in list order, so the last matched native frame
			// ends up on top.
			return new Stack<ProgramInfo>(programs);
		}

		/// <summary>
		/// True for any frame nested below the first (the count already includes the new frame),
		/// when the context names no object, or when the name equals the debugged object under the
		/// converter's comparison rules. At top level, other routines are pushed without source or
		/// an entry break.
		/// </summary>
		private bool IsDebuggedObject(string objectName)
		{
			DebugContext context = (DebugContext)this.debugContext;
			return this.callStack.GetCount() > 1 || context.DbObject == null || this.nameConverter.Compare(context.DbObject.Name, objectName, ValidateOptions.UnquoteIdentifier | ValidateOptions.SmartUpperCase | ValidateOptions.EnableDatabaseOptions) == 0;
		}

		/// <summary>
		/// Records the index of the current top frame unless a level is already set. Step then
		/// keeps stepping out while the stack is deeper than that level. For example, a push to
		/// count 3 sets level 2, and the level is cleared once Pop brings the count back to 2.
		/// </summary>
		private void SetStepOutLevel()
		{
			lock (this.syncRoot)
			{
				if (this.stepOutLevel < 0)
				{
					this.stepOutLevel = this.callStack.GetCount() - 1;
				}
			}
		}

		/// <summary>
		/// The catalog query only returns FN, IF, P, TF and TR, so every type other than TR and P
		/// is treated as a function.
		/// </summary>
		private UnitType GetUnitType(string type)
		{
			type = type.ToUpper().Trim();
			string text = type;
			if (text != null)
			{
				if (text == "TR")
				{
					return UnitType.Trigger;
				}
				if (text == "P")
				{
					return UnitType.Procedure;
				}
			}
			return UnitType.Function;
		}

		/// <summary>
		/// Any step kind other than a completed step or a breakpoint hit is reported as an
		/// entry-point break.
		/// </summary>
		private BreakReason GetBreakReason(DebugStepKind kind)
		{
			switch (kind)
			{
			case DebugStepKind.StepComplete:
				return BreakReason.StepComplete;
			case DebugStepKind.BreakpointHit:
				return BreakReason.Breakpoint;
			default:
				return BreakReason.EntryPoint;
			}
		}

		/// <summary>
		/// Looks up routine name, schema, type and definition in the catalog of the named database,
		/// with the database name quoted by the converter. Only hits are cached, so an unknown
		/// object is queried again on each push. Spans are read from the native pointer on the
		/// first hit only. Later keys that are equal reuse that cached source, because the pointer
		/// is not part of key equality. On a miss the method returns false, and the out values come
		/// from the unset pair.
		/// </summary>
		private bool TryGetFrameInfo(FrameKey key, out FrameInfo frameInfo, out DebugSource source)
		{
			bool found = true;
			Pair<FrameInfo, DebugSource> pair;
			if (!this.frameCache.TryGetValue(key, out pair))
			{
				string database = key.Database;
				uint objectId = key.ObjectId;
				// Reuses the shared command object, which changes its CommandText for every
				// uncached lookup.
				this.command.CommandText = string.Format("SELECT\r\n    o.name,\r\n    s.name AS schema_name,\r\n    o.type,\r\n    sm.definition\r\nFROM {0}.sys.all_objects AS o WITH(NOLOCK)\r\nINNER JOIN {0}.sys.schemas AS s WITH(NOLOCK) ON o.schema_id = s.schema_id\r\nINNER JOIN {0}.sys.sql_modules AS sm WITH(NOLOCK) ON sm.object_id = o.object_id\r\nWHERE o.object_id = {1} AND o.type IN ('FN', 'IF', 'P', 'TF', 'TR');", this.nameConverter.Validate(database, ValidateOptions.Quote | ValidateOptions.EnableDatabaseOptions), objectId);
				using (IDataReader dataReader = this.command.ExecuteReader())
				{
					if (found = dataReader.Read())
					{
						string name = dataReader.GetString(dataReader.GetOrdinal("name"));
						string schemaName = dataReader.GetString(dataReader.GetOrdinal("schema_name"));
						string type = dataReader.GetString(dataReader.GetOrdinal("type"));
						string definition = dataReader.GetString(dataReader.GetOrdinal("definition"));
						name = this.nameConverter.Validate(name, ValidateOptions.Quote | ValidateOptions.EnableDatabaseOptions);
						Log("{0}.{1} {2}", new object[]
						{
							schemaName,
							name,
							type
						});
						string[] names = new string[]
						{
							database,
							schemaName
						};
						UnitType unitType = this.GetUnitType(type);
						List<DebugSpan> spans = ReadStructs<DebugSpan>(key.SpanCount, key.Spans);
						frameInfo = new FrameInfo(null, name, names, unitType, NameSpace.Invalid);
						source = new DebugSource(definition, spans, Point.Empty);
						pair = new Pair<FrameInfo, DebugSource>(frameInfo, source);
						this.frameCache[key] = pair;
					}
				}
			}
			frameInfo = pair.First;
			source = pair.Second;
			return found;
		}

		/// <summary>
		/// Only the spid is kept; the other values are logged.
		/// </summary>
		public void NewConnection(uint spidParent, uint bidParent, uint widParent, uint spid, string sqlServer, string machine, string clientMachine, string clientProcessName, string clientUserName, uint pid, uint threadId)
		{
			this.SessionId = (int)spid;
			Log("NewConnection spidParent={0}, bidParent={1}, widParent={2}, spid={3}, sqlServer={4}, machine={5}, clientMachine={6}, clientProcessName={7}, clientUserName={8}, pid={9}, dwThreadId={10}", new object[]
			{
				spidParent,
				bidParent,
				widParent,
				spid,
				sqlServer,
				machine,
				clientMachine,
				clientProcessName,
				clientUserName,
				pid,
				threadId
			});
		}

		/// <summary>
		/// Batch, worker, connection-close and managed/T-SQL transition callbacks below only log.
		/// They do not touch the call stack.
		/// </summary>
		public void NewBatch(uint bid)
		{
			Log("NewBatch bid={0}", new object[]
			{
				bid
			});
		}

		public void NewWorker(uint bid, uint wid, uint nlvl)
		{
			Log("NewWorker bid={0}, wid={1}, nlvl={2}", new object[]
			{
				bid,
				wid,
				nlvl
			});
		}

		/// <summary>
		/// The frame is pushed even for objects that are not debugged, so the local stack stays
		/// aligned with the host's Pop callbacks.
		/// </summary>
		public void Push(uint bid, uint wid, string dbName, string objectName, uint dbid, uint prid, uint nlvl, ulong esp, uint threadId, ushort spanCount, IntPtr spans)
		{
			if (!this.ProcessDebugEvents)
			{
				return;
			}
			Log("Enter Push bid={0}, wid={1}, dbName={2}, objectName={3}, dbid={4}, prid={5}, nlvl={6}, esp={7}, threadId={8}", new object[]
			{
				bid,
				wid,
				dbName,
				objectName,
				dbid,
				prid,
				nlvl,
				esp,
				threadId
			});
			try
			{
				RoutineCallStackFrame routineFrame = new RoutineCallStackFrame(bid, wid, nlvl, esp, dbid, dbName, prid);
				lock (this.syncRoot)
				{
					this.callStack.Push(routineFrame);
				}
				if (this.IsDebuggedObject(objectName))
				{
					FrameKey key = new FrameKey(dbid, dbName, prid, objectName, spanCount, spans);
					FrameInfo frameInfo;
					DebugSource source;
					if (this.TryGetFrameInfo(key, out frameInfo, out source))
					{
						routineFrame.SetFrameInfo(frameInfo);
						routineFrame.SetSource(source);
						string moniker = DebugUtils.GenerateMoniker(frameInfo, ServiceManager.Debugger.DebugContext);
						this.RaiseStackFramePushed(frameInfo, moniker, source.GetText());
						this.RevalidateBreakpoints(routineFrame, moniker);
					}
					else
					{
						// A routine whose definition cannot be read has no source to show, so
						// stepping leaves it through the step-out level.
						this.SetStepOutLevel();
					}
					lock (this.syncRoot)
					{
						// Breaks at entry only when this is the outermost frame and the session is
						// not running freely.
						if (this.callStack.GetCount() == 1 && this.stepKind != StepKind.Go)
						{
							this.hostDebug.AsyncBreak(bid, wid);
						}
					}
				}
			}
			catch (Exception exception)
			{
				this.RaiseError(exception, DebugErrorType.Debuggee);
			}
			Log("Exit Push", new object[0]);
		}

		/// <summary>
		/// Builds the source from the batch text and its host spans, offset from the current
		/// statement position. The frame info is empty because a dynamic batch has no catalog
		/// object.
		/// </summary>
		public void PushDynamic(uint bid, uint wid, uint nlvl, ulong esp, uint threadId, string text, ushort spanCount, IntPtr spans)
		{
			if (!this.ProcessDebugEvents)
			{
				return;
			}
			Log("Enter PushDynamic bid={0}, wid={1}, nlvl={2}, esp={3}, threadId={4}", new object[]
			{
				bid,
				wid,
				nlvl,
				esp,
				threadId
			});
			try
			{
				List<DebugSpan> collection = ReadStructs<DebugSpan>(spanCount, spans);
				DebugSource source = new DebugSource(text, collection, this.CurrentStatementPosition);
				DynamicCallStackFrame dynamicFrame = new DynamicCallStackFrame(bid, wid, nlvl, esp, source);
				dynamicFrame.SetFrameInfo(new FrameInfo(string.Empty, string.Empty, null, UnitType.Unknown, NameSpace.Invalid));
				lock (this.syncRoot)
				{
					this.callStack.Push(dynamicFrame);
				}
				// Outside Go mode, a first frame triggers an entry break, while a nested dynamic
				// batch sets the step-out level so stepping passes over it.
				if (this.stepKind != StepKind.Go)
				{
					if (this.callStack.GetCount() == 1)
					{
						this.hostDebug.AsyncBreak(bid, wid);
					}
					else
					{
						this.SetStepOutLevel();
					}
				}
				FrameInfo frameInfo = dynamicFrame.GetFrameInfo();
				string moniker = DebugUtils.GenerateMoniker(frameInfo, ServiceManager.Debugger.DebugContext);
				this.RaiseStackFramePushed(frameInfo, moniker, source.GetText());
				this.RevalidateBreakpoints(dynamicFrame, moniker);
			}
			catch (Exception exception)
			{
				this.RaiseError(exception, DebugErrorType.Debuggee);
			}
			Log("Exit PushDynamic", new object[0]);
		}

		/// <summary>
		/// Each step event ends one of three ways: resume out of a frame that is being stepped out
		/// of, resume past a disabled breakpoint, or report a break with a rebuilt call stack.
		/// </summary>
		public void Step(uint bid, uint wid, uint prid, uint nlvl, DebugStepKind kind, DebugSpan span, uint threadId)
		{
			if (!this.ProcessDebugEvents)
			{
				return;
			}
			Log("Enter Step bid={0}, wid={1}, prid={2}, nlvl={3}, stepkind={4}, span={5}, threadId={6}", new object[]
			{
				bid,
				wid,
				prid,
				nlvl,
				kind,
				span,
				threadId
			});
			try
			{
				BreakReason? breakReason = null;
				Stack<ProgramInfo> stack = null;
				lock (this.syncRoot)
				{
					// A step-out level below the stack count means execution is still inside the
					// frame being left.
					if (this.stepOutLevel >= 0 && this.stepOutLevel < this.callStack.GetCount())
					{
						this.Continue(StepKind.Out);
					}
					else
					{
						CallStackFrame frame = this.callStack.Peek();
						if (kind == DebugStepKind.BreakpointHit)
						{
							FrameInfo frameInfo = frame.GetFrameInfo();
							string moniker = DebugUtils.GenerateMoniker(frameInfo, ServiceManager.Debugger.DebugContext);
							DebugLocation? location = frame.GetSource().FindLocation(span);
							if (location != null)
							{
								// Looks for disabled breakpoints in this document whose start
								// point lies inside the hit location's editor range. Finding one
								// means the host stopped on a breakpoint the user has turned off.
								IList<IBreakpoint> breakpoints = ServiceManager.GetService<IBreakpointManager>().GetBreakpoints(new BreakpointPredicate((IBreakpoint bpoint, ref bool breakSearch) =>
								{
									breakSearch = false;
									if (!bpoint.Enabled && bpoint.GetDocumentMoniker() == moniker)
									{
										breakSearch = (PointComparer.CompareRectWithPoint(location.Value.EditorRange, bpoint.GetSpan().Location) == 0);
									}
									return breakSearch;
								}));
								if (breakpoints != null && breakpoints.Count > 0)
								{
									// Resumes with the last step kind instead of stopping.
									this.Continue(this.stepKind);
									return;
								}
							}
						}
						breakReason = new BreakReason?(this.GetBreakReason(kind));
						stack = this.GetCallStack(bid, wid);
					}
				}
				// The event is fired after the lock is released, so handlers can call back into
				// this object.
				if (breakReason != null && stack != null)
				{
					DebugSessionBreakEventArgs args = new DebugSessionBreakEventArgs(breakReason.Value, stack);
					EventUtils.Fire<DebugSessionBreakEventArgs>(this.DebugSessionBreak, this, args);
				}
			}
			catch (Exception exception)
			{
				this.RaiseError(exception, DebugErrorType.Debuggee);
			}
			Log("Exit Step", new object[0]);
		}

		/// <summary>
		/// Removes the top frame, then clears the step-out level once the stack has shrunk to it or
		/// below.
		/// </summary>
		public void Pop(uint bid, uint wid, uint nlvl)
		{
			if (!this.ProcessDebugEvents)
			{
				return;
			}
			Log("Enter Pop bid={0}, wid={1}, nlvl={2}", new object[]
			{
				bid,
				wid,
				nlvl
			});
			try
			{
				lock (this.syncRoot)
				{
					this.callStack.Pop();
					if (this.stepOutLevel >= this.callStack.GetCount())
					{
						this.stepOutLevel = -1;
					}
				}
			}
			catch (Exception exception)
			{
				this.RaiseError(exception, DebugErrorType.Debuggee);
			}
			Log("Exit Pop", new object[0]);
		}

		public void CloseConnection(uint spid)
		{
			Log("CloseConnection spid={0}", new object[]
			{
				spid
			});
		}

		public void CloseBatch(uint bid)
		{
			Log("CloseBatch bid={0}", new object[]
			{
				bid
			});
		}

		public void CloseWorker(uint bid, uint wid)
		{
			Log("CloseWorker bid={0}, wid={1}", new object[]
			{
				bid,
				wid
			});
		}

		/// <summary>
		/// Host trace messages go to the tracer unprefixed, and only while events are processed.
		/// </summary>
		public void Trace(uint bid, uint wid, string message)
		{
			if (!this.ProcessDebugEvents)
			{
				return;
			}
			Tracer.WriteLine(message);
		}

		public void CallManagedFromTsql(uint bid, uint wid, uint taskId)
		{
			Log("CallManagedFromTsql bid={0}, wid={1}, taskid={2}", new object[]
			{
				bid,
				wid,
				taskId
			});
		}

		public void ReturnToTsqlFromManaged(uint bid, uint wid, uint taskId)
		{
			Log("ReturnToTsqlFromManaged bid={0}, wid={1}, taskid={2}", new object[]
			{
				bid,
				wid,
				taskId
			});
		}

		public void CallTsqlFromManaged(uint bid, uint wid, uint taskId)
		{
			Log("CallTsqlFromManaged bid={0}, wid={1}, taskid={2}", new object[]
			{
				bid,
				wid,
				taskId
			});
		}

		public void ReturnToManagedFromTsql(uint bid, uint wid, uint taskId)
		{
			Log("ReturnToManagedFromTsql bid={0}, wid={1}, taskid={2}", new object[]
			{
				bid,
				wid,
				taskId
			});
		}

		public void Ping()
		{
		}

		/// <summary>
		/// Copies the handler to a local before the null check and invokes it synchronously on the
		/// callback thread.
		/// </summary>
		private void RaiseStackFramePushed(FrameInfo frameInfo, string moniker, string text)
		{
			EventHandler<Devart.Shell.Core.Interfaces.Services.Debugger.StackFramePushedEventArgs> handler = this.StackFramePushed;
			if (handler == null)
			{
				return;
			}
			handler(this, new Devart.Shell.Core.Interfaces.Services.Debugger.StackFramePushedEventArgs(frameInfo, moniker, text));
		}

		/// <summary>
		/// Tells the host to stop sending events. Any exception from the host is swallowed so
		/// disposal always completes.
		/// </summary>
		public void Dispose()
		{
			try
			{
				this.hostDebug.StopDebugEvents();
			}
			catch (Exception)
			{
			}
		}

		private IHostDebug hostDebug;

		private IDbCommand command;

		private ISchemaObjectNameConverter nameConverter;

		private IDebugContext debugContext;

		private DebugStatementInfo statementInfo;

		private StepKind stepKind;

		/// <summary>
		/// Uses the ReverseStack type aliased at the top of the file. Peek, Push, Pop and GetItem
		/// act on it.
		/// </summary>
		private CallStack callStack = new CallStack();

		/// <summary>
		/// Passed by reference to SytaTorUtils.DoOnce in SetBreakpoint.
		/// </summary>
		private bool settingBreakpoint;

		private readonly object syncRoot = new object();

		/// <summary>
		/// -1 means no step-out is pending. Otherwise it holds the stack index set by
		/// SetStepOutLevel.
		/// </summary>
		private int stepOutLevel = -1;

		/// <summary>
		/// Maps a routine's identity to its catalog frame info and source so each routine is
		/// queried only once.
		/// </summary>
		private Dictionary<FrameKey, Pair<FrameInfo, DebugSource>> frameCache = new Dictionary<FrameKey, Pair<FrameInfo, DebugSource>>();

		private bool processDebugEvents;

		private int sessionId;

		/// <summary>
		/// Cache key for a routine frame. Equality and hash use database id, database name, object
		/// id, object name and span count. The spans pointer is carried along for the first read
		/// only.
		/// </summary>
		private struct FrameKey
		{
			public FrameKey(uint dbid, string database, uint objectId, string objectName, ushort spanCount, IntPtr spans)
			{
				this.dbid = dbid;
				this.database = database;
				this.objectId = objectId;
				this.objectName = objectName;
				this.spanCount = spanCount;
				this.spans = spans;
			}

			public string Database
			{
				get
				{
					return this.database;
				}
			}

			public uint ObjectId
			{
				get
				{
					return this.objectId;
				}
			}

			public ushort SpanCount
			{
				get
				{
					return this.spanCount;
				}
			}

			public IntPtr Spans
			{
				get
				{
					return this.spans;
				}
			}

			public override int GetHashCode()
			{
				return this.database.GetHashCode() ^ this.objectName.GetHashCode() ^ this.dbid.GetHashCode() ^ this.objectId.GetHashCode() ^ spanCount;
			}

			public override bool Equals(object obj)
			{
				FrameKey other = (FrameKey)obj;
				return this.dbid == other.dbid && this.objectId == other.objectId && this.spanCount == other.spanCount && this.database == other.database && this.objectName == other.objectName;
			}

			private uint dbid;

			private string database;

			private uint objectId;

			private string objectName;

			private ushort spanCount;

			private IntPtr spans;
		}

		/// <summary>
		/// Reads one item at the given address and reports how many bytes it took, so ReadItems can
		/// find the next item.
		/// </summary>
		private delegate T ItemReader<out T>(IntPtr handle, out int typeSize);
	}
}
