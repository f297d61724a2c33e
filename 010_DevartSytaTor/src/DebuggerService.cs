/*
 * Runs database debug sessions inside the shell. Load builds a registry of debugger plug-ins from
 * exported metadata and hooks shell, document, project and connection events. StartDebug resolves
 * a debug context and then takes one of two paths: it hands the work to m_dbgr, whose Done event
 * later calls StartDebugSession, or it starts the session directly. The chosen IDebugger reports
 * back through events (Started, Break, PreparingExecution, BatchExecutionCompleted, ExecutionDone,
 * Finished, Error), and these drive Status, the debug window layout, the call stack and the error
 * list. Status, the call stack and the m_modified, m_canceled and m_terminatedByDisconnect flags
 * are shared state: FinishDebug does its UI cleanup once per session, and DebugFinished resets
 * everything. Restart sets Status to Terminating before stopping, so that Debugger_Finished saves
 * dirty schema objects and calls StartDebug again with the remembered initial target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Debugger;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Core.Interfaces.Services;
using Devart.Shell.Debugger;

namespace Devart.SytaTor
{
    /// <summary>
    /// Keeps one session at a time. m_debugger, DebugContext and CallStack hold the live session
    /// and are cleared together in DebugFinished, while the debugger registry and the m_dbgr helper
    /// live from Load until Unload.
    /// </summary>
    class DebuggerService : IDebuggerService, IService, IPersistProjectOptions
    {
        #region Private classes

        /// <summary>
        /// Pairs a debugger's static metadata with its instance. The instance is created on first
        /// use by CreateDebugger and reused for later sessions.
        /// </summary>
        private class DebuggerRegistration
        {
            /// <summary>
            /// Built from the export properties in FindDebuggers; GetDebuggerInfo hands it out.
            /// </summary>
            public DebuggerInfo DebuggerInfo;
            /// <summary>
            /// Null until CreateDebugger first runs for this id, then cached for every later
            /// session.
            /// </summary>
            public IDebugger DebuggerInstance;
        }

        #endregion

        #region Private fields
        
        /// <summary>
        /// Keyed by the Guid parsed from each export's "Id" property, so a second export with the
        /// same id replaces the first.
        /// </summary>
        private readonly SortedList<Guid, DebuggerRegistration> m_debuggerRegistry = 
            new SortedList<Guid, DebuggerRegistration>();

        /// <summary>
        /// Guards only m_status and m_callStack through their properties; DebugContext and the bool
        /// flags are read and written without it.
        /// </summary>
        private readonly object m_syncObj = new object();

        /// <summary>
        /// One dialog instance reused for every restart question; FinishDebug closes it by setting
        /// its DialogResult to Cancel if it is still visible.
        /// </summary>
        private readonly CodeChangesForm m_restartDebugSessionTaskPageBox = new CodeChangesForm();

        /// <summary>
        /// The target of the last StartDebug call that passed validation, kept so a restart can
        /// start the same session again through PrepareDebugTarget().
        /// </summary>
        private DebugTarget m_initialDebugTarget;
        /// <summary>
        /// The running debugger; null before StartDebugSession creates it and after DebugFinished,
        /// which is what SendTerminationSiganl uses to choose between Stop and immediate cleanup.
        /// </summary>
        private IDebugger m_debugger;
        private DebugStatus m_status;

        /// <summary>
        /// Frames from the most recent Break event; null until the first break and again after
        /// DebugFinished, so frame-based checks return false in those windows.
        /// </summary>
        private IList<IStackFrame> m_callStack;

        /// <summary>
        /// Created in Load; runs the preliminary step for custom-engine or compile-object debuggers
        /// and reports back through Done and Failed.
        /// </summary>
        private DebugService m_dbgr;
        /// <summary>
        /// Temporary breakpoint for the run-to point or run-to-cursor position; removed on the next
        /// Break and when the session finishes.
        /// </summary>
        private IBreakpoint m_initBreakpoint;

        /// <summary>
        /// Set when shell closing goes ahead, so later debugger callbacks skip dialogs and UI
        /// updates and StartDebug refuses new sessions until DebugFinished clears it.
        /// </summary>
        private bool m_terminatedByDisconnect;
        /// <summary>
        /// Raised by Documents_DocumentChanged while a session is started; IsModified ignores
        /// document changes unless this is set, and answering the restart dialog clears it again.
        /// </summary>
        private bool m_modified;
        /// <summary>
        /// Set by the first FinishDebug call of a session so later calls return at once; only
        /// DebugFinished clears it.
        /// </summary>
        private bool m_canceled;
        
        /// <summary>
        /// Disposing these tokens on Unload withdraws the deferred project and connection service
        /// hookups made in SubscribeEvents.
        /// </summary>
        private IDisposable m_projectServiceCreationSubscription;
        private IDisposable m_dataConnectionServiceCreationSubscription;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Intentionally empty; all setup happens in Load because it needs other services.
        /// </summary>
        public DebuggerService()
        {
        }

        #endregion Constructors

        /// <summary>
        /// Looked up on every access rather than cached, so it reflects whichever breakpoint
        /// manager the service manager currently provides.
        /// </summary>
        private IBreakpointManager BreakpointManager
        {
            get { return ServiceManager.GetService<IBreakpointManager>(); }
        }

        private ICallStackManager CallStackManager
        {
            get { return ServiceManager.GetService<ICallStackManager>(); }
        }

        /// <summary>
        /// Returns or replaces the stored list reference under the lock; callers copy it to a local
        /// before iterating so a concurrent replacement does not change the list mid-loop.
        /// </summary>
        private IList<IStackFrame> CallStack
        {
            get
            {
                lock (m_syncObj)
                    return m_callStack;
            }

            set
            {
                lock (m_syncObj)
                    m_callStack = value;
            }
        }

        #region Private methods
        
        /// <summary>
        /// Attaches or detaches the service-wide handlers; m_dbgr must already exist, which is why
        /// Load creates it before calling this. The detach branch goes through DoIfServiceCreated
        /// helpers for the shell and documents and disposes the two deferred subscriptions.
        /// </summary>
        private void SubscribeEvents(bool subscribe)
        {
            if (subscribe)
            {
                m_dbgr.Done += OperationsDone;
                m_dbgr.Failed += OperationsFailed;
                ServiceManager.Shell.Closing += Shell_Closing;
                ServiceManager.Documents.DocumentSaving += Documents_DocumentSaving;
                ServiceManager.Documents.DocumentMonikerChanged += Documents_DocumentMonikerChanged;
                ServiceManager.Documents.DocumentReloaded += Documents_DocumentReloaded;
                ServiceManager.Documents.DocumentClosing += Documents_DocumentClosing;
                ServiceManager.Documents.DocumentChanged += Documents_DocumentChanged;
                // DoWhenServiceCreated receives both the subscribe and unsubscribe callbacks; the
                // returned token is kept so Unload can dispose it.
                m_projectServiceCreationSubscription =
                    ServiceManager.DoWhenServiceCreated<IProjectService>(SubscribeProjectServiceEvents, UnsubscribeProjectServiceEvents);
                m_dataConnectionServiceCreationSubscription =
                    ServiceManager.DoWhenServiceCreated<IDataConnectionService>(SubscribeDataConnectionServiceEvents, UnsubscribeDataConnectionServiceEvents);
            }
            else
            {
                m_dbgr.Done -= OperationsDone;
                m_dbgr.Failed -= OperationsFailed;
                MiscUtils.DoIfServiceCreated<IShell>(UnsubscribeShellEvents);
                MiscUtils.DoIfServiceCreated<IDocumentService>(UnsubscribeDocumentServiceEvents);
                m_projectServiceCreationSubscription.TryDispose();
                m_dataConnectionServiceCreationSubscription.TryDispose();
            }
        }

        /// <summary>
        /// Returns early on null because CreateDebugger yields null for an unknown id or a type
        /// that is not an IDebugger. Both branches touch the same eight events so that detaching
        /// mirrors attaching.
        /// </summary>
        private void SubscribeDebuggerEvents(IDebugger debugger, bool subscribe)
        {
            if (debugger == null)
                return;
            
            if (subscribe)
            {
                debugger.Started += Debugger_Started;
                debugger.Break += Debugger_Break;
                debugger.PreparingExecution += Debugger_PreparingExecution;
                debugger.BatchExecutionCompleted += Debugger_BatchExecutionCompleted;
                debugger.ExecutionDone += Debugger_ExecutionDone;
                debugger.Finished += Debugger_Finished;
                debugger.Error += Debugger_Error;
                debugger.StackFramePushed += Debugger_StackFramePushed;
            }
            else
            {
                debugger.Started -= Debugger_Started;
                debugger.Break -= Debugger_Break;
                debugger.PreparingExecution -= Debugger_PreparingExecution;
                debugger.BatchExecutionCompleted -= Debugger_BatchExecutionCompleted;
                debugger.ExecutionDone -= Debugger_ExecutionDone;
                debugger.Finished -= Debugger_Finished;
                debugger.Error -= Debugger_Error;
                debugger.StackFramePushed -= Debugger_StackFramePushed;
            }
        }

        /// <summary>
        /// Fetches the current connection support on every call. StartDebugSession attaches these
        /// handlers and DebugFinished detaches them, so connection-state, rename and removal events
        /// only act during a session.
        /// </summary>
        private void SubscribeConnectionServiceEvents(bool subscribe)
        {
            IDataConnectionSupport connectionSupport = DebugUtils.GetConnectionSupport();
            if (subscribe)
            {
                connectionSupport.StateChange += OnConnectionStateChange;
                connectionSupport.DbObjectManager.ObjectRenamed += DbObjectManager_ObjectRenamed;
                connectionSupport.DbObjectManager.ObjectRemoved += DbObjectManager_ObjectRemoved;
            }
            else
            {
                connectionSupport.StateChange -= OnConnectionStateChange;
                connectionSupport.DbObjectManager.ObjectRenamed -= DbObjectManager_ObjectRenamed;
                connectionSupport.DbObjectManager.ObjectRemoved -= DbObjectManager_ObjectRemoved;
            }
        }

        /// <summary>
        /// Reads the metadata of every exported IDebugger into a DebuggerRegistration without
        /// creating any debugger instances; CreateDebugger does that later on demand.
        /// </summary>
        private void FindDebuggers()
        {
            IMefService mefService = ServiceManager.GetService<IMefService>();
            IEnumerable<IExportDefinition> exports = mefService.GetExports<IDebugger>();
            
            foreach (var export in exports)
            {
                // get debugger metadata
                Guid debuggerId = new Guid(export.GetProperty<String>("Id"));
                // Capability flags copied as is into DebuggerInfo; StartDebug later reads
                // CustomEngine and CompileObject to choose between m_dbgr and a direct start.
                bool canBreak = export.GetProperty<bool>("CanBreak");
                bool customEngine = export.GetProperty<bool>("CustomEngine");
                bool compileObject = export.GetProperty<bool>("CompileObject");
                bool editObjectData = export.GetProperty<bool>("EditVariableValue");

                DebuggerInfo debuggerInfo = new DebuggerInfo(debuggerId)
                                                              {
                                                                  // Type.GetType (CreateDebugger) finds a plug-in's type by its name with its assembly.
                                                                  Type = export.Type + ", " + export.Assembly,
                                                                  CanBreak = canBreak,
                                                                  CustomEngine = customEngine,
                                                                  CompileObject = compileObject,
                                                                  EditVariableValue = editObjectData
                                                              };

                DebuggerRegistration debuggerReg = new DebuggerRegistration
                                                               {
                                                                   DebuggerInfo = debuggerInfo,
                                                                   DebuggerInstance = null
                                                               };

                // The indexer overwrites an existing entry, so with two exports sharing an id the
                // one enumerated last wins.
                m_debuggerRegistry[debuggerId] = debuggerReg;
            }
        }

        /// <summary>
        /// Rejects a start while another session is live, unless that session is Terminating. The
        /// exception is what lets a restart launch the new session from inside Debugger_Finished. A
        /// target without TargetData is refused too; each refusal shows an error and returns false.
        /// </summary>
        private bool PrepareDebugTarget(DebugTarget target)
        {
            bool ret = true;
            if (this.IsStarted() && Status != DebugStatus.Terminating)
            {
                ServiceManager.Messages.ShowError(null, new Exception(DbErrorsRes.DebugSessionExists));
                ret = false;
            }
            else if (target.TargetData == null)
            {
                ServiceManager.Messages.ShowError(null, new Exception(DbErrorsRes.InvalidDebugTarget));
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns true when there is no document or it does not support the "ShowOutParams"
        /// property; otherwise returns the stored flag. Output parameters are shown by default.
        /// </summary>
        private bool ShowOutputParams(IDebugContext debugContext)
        {
            var cs = (IPropertyProvider)GetDbObjectDocument(debugContext);
            return (cs == null || !cs.IsPropertySupported("ShowOutParams") 
                || (bool) cs.GetProperty("ShowOutParams"));
        }

        /// <summary>
        /// Uses the context's own document when it is a database object document. Only for
        /// Connection targets does it fall back to looking up the open document by moniker;
        /// otherwise a non-matching document gives null.
        /// </summary>
        private IDbObjectDocument GetDbObjectDocument(IDebugContext debugContext)
        {
            IDbObjectDocument document = debugContext.Document as IDbObjectDocument;
            if (DebugTargetType.Connection == debugContext.TargetType && document == null)
                document = ServiceManager.Documents.FindDocument(debugContext.DocumentMoniker) as IDbObjectDocument;
            return document;
        }

        /// <summary>
        /// Converts a compile failure into an error message and a false result, so PrepareDebug can
        /// stop the start instead of letting the exception escape.
        /// </summary>
        private bool CompileObject(IDbObjectDocument document)
        {
            bool ret = true;
            try
            {
                document.Compile(true, false);
            }
            catch (Exception e)
            {
                ServiceManager.Messages.ShowError(null, e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Before debugging a modified database object, asks Save, No or Cancel (indices 0, 1, 2; 0
        /// is the default, 2 answers a dismissal). Save saves and compiles, and a compile failure
        /// blocks the start. No debugs the unsaved state, and Cancel aborts. The question is
        /// skipped while Terminating because a restart already handled saving in TrySaveDbObjects.
        /// </summary>
        private bool PrepareDebug(DebugTarget target)
        {
            IDebugContext debugContext =
                target.Container.Resolve<IDebugContext>(target);
            IDbObjectDocument document = GetDbObjectDocument(debugContext);
            bool ret = true;
            if (document != null && document.Modified && Status != DebugStatus.Terminating)
            {
                int answer = ServiceManager.Messages.ShowMessage(null, DebuggerSR.SaveDocumentBeforeDebugging,
                    Application.SafeTopLevelCaptionFormat,
                    new[] { GlossaryRes.SaveButton, GlossaryRes.NoButton, GlossaryRes.CancelButton }, 0, 2,
                    MessageIcon.Information);
                if (answer == 0)
                {
                    document.Save();
                    ret = CompileObject(document);
                }
                else if (answer == 2)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Treats whitespace-only text as empty: "  \n" trims to "" and gives false, so StartDebug
        /// aborts instead of debugging nothing.
        /// </summary>
        private bool IsQueryTextExist()
        {
            string text = DebugContext.SqlText;
            return !String.IsNullOrEmpty(text) && text.Trim() != string.Empty;
        }
        
        /// <summary>
        /// Rebuilds the restart target. For a Document target whose document has been closed, it
        /// recreates the document from the stored moniker, editor factory, hierarchy and item,
        /// opens a window for it, and wraps it in a new DebugTarget with the other settings
        /// unchanged. In every other case the initial target is returned unchanged.
        /// </summary>
        private DebugTarget PrepareDebugTarget()
        {
            DebugTarget target = m_initialDebugTarget;
            if (m_initialDebugTarget.TargetType == DebugTargetType.Document)
            {
                IDebugDocument document = (IDebugDocument)m_initialDebugTarget.TargetData;
                if (ServiceManager.Documents.FindDocument(document.Moniker) == null)
                {
                    document = (IDebugDocument)ServiceManager.Documents.CreateDocument(document.Moniker, "Code",
                                                                                        document.EditorFactoryId, false, null,
                                                                                        document.Hierarchy,
                                                                                        document.Item);
                    ServiceManager.Windows.CreateDocumentWindow(document);
                    target = new DebugTarget(m_initialDebugTarget.Container,
                                             m_initialDebugTarget.DebuggerId,
                                             m_initialDebugTarget.InitialStep,
                                             m_initialDebugTarget.RunToPoint,
                                             m_initialDebugTarget.TargetType,
                                             document);
                }
            }
            return target;
        }

        /// <summary>
        /// Returns false only when the user cancels the restart dialog, and restartNeeded says
        /// whether Continue should restart instead of stepping. Order matters: the
        /// "DebugSaveAndRestart" option forces a restart without asking, and
        /// "DebugContinueWithoutSaving" suppresses the dialog and keeps stepping. Only when neither
        /// is set is the dialog shown.
        /// </summary>
        private bool CheckForRestartNedeed(out bool restartNeeded)
        {
            bool ret = true;
            restartNeeded = false;
            if (IsModified())
            {
                IOptionService optionService = ServiceManager.Options;
                if ((bool)optionService.GetValue("Debugger", "DebugSaveAndRestart"))
                {
                    restartNeeded = true;
                }
                else if (!(bool)optionService.GetValue("Debugger", "DebugContinueWithoutSaving"))
                {
                    DialogResult result = m_restartDebugSessionTaskPageBox.ShowDialog(ServiceManager.MainWindow);
                    if (result == DialogResult.Cancel)
                        ret = false;
                    else
                    {
                        // Clearing the flag means the next step does not ask again until another
                        // edit raises it.
                        m_modified = false;
                        restartNeeded = result == DialogResult.Yes;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when a change was recorded during the session and at least one open document
        /// relevant to debugging is still modified; with m_modified false the loop always falls
        /// through to false.
        /// </summary>
        private bool IsModified()
        {
            foreach (IDocument document in ServiceManager.Documents)
            {
                if (m_modified && document.Modified && IsCheckingForDebug(document))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A document counts when it is the one the session was started from, or when it is a
        /// debuggable debug document that has been saved at least once (not new).
        /// </summary>
        private bool IsCheckingForDebug(IDocument document)
        {
            return (DebugContext != null && document.Moniker == DebugContext.DocumentMoniker) ||
                   (document is IDebugDocument && ((IDebugDocument) document).Debuggable && !document.IsNew);
        }

        /// <summary>
        /// Clears errors for every open document before a session starts, so the error list only
        /// shows problems from this run.
        /// </summary>
        private void ClearErrors()
        {
            foreach (IDocument document in ServiceManager.Documents)
                ServiceManager.ErrorList.RemoveErrors(document.Moniker);
        }

        /// <summary>
        /// Safe to call repeatedly: the field is nulled after removal, so a second call does
        /// nothing.
        /// </summary>
        private void RemovebreakpointFromDebugDocument()
        {
            if (m_initBreakpoint != null)
            {
                BreakpointManager.RemoveBreakpoint(m_initBreakpoint);
                m_initBreakpoint = null;
            }
        }

        /// <summary>
        /// Adds nothing for an invalid point. If the editor offers a valid breakpoint span near the
        /// point, the breakpoint snaps to that span's start; otherwise the raw point is used. The
        /// breakpoint is a zero-size rectangle at that point, and its reference is kept in
        /// m_initBreakpoint for later removal.
        /// </summary>
        private void AddbreakpointToDebugDocument(IDebugDocument document, Point point)
        {
            if (!point.IsInvalidPoint())
            {
                ICodeEditor editor = DebugUtils.GetEditor(document) as ICodeEditor;
                if (editor != null)
                {
                    TextSpan validSpan = editor.GetValidBreakpointSpan(editor.Source.Container, point, true);
                    if (validSpan != null)
                    {
                        point = validSpan.Start;
                    }
                }
                m_initBreakpoint = BreakpointManager.AddBreakpoint(document, new Rectangle(point, Size.Empty), BreakpointKind.Normal,
                                                                   BreakpointStatus.Enabled);
            }
        }

        /// <summary>
        /// With a live debugger, it asks it to stop; abort true is used for failures and user
        /// termination, false after normal execution. Without a debugger, for example when the
        /// start failed before one was created, it runs DebugFinished directly so the state is
        /// still reset.
        /// </summary>
        private void SendTerminationSiganl(bool abort)
        {
            if (m_debugger != null)
                m_debugger.Stop(abort);
            else
                DebugFinished();
        }

        /// <summary>
        /// Returns null when the document service or call stack is missing, and otherwise a
        /// possibly empty list of open database object documents, one per frame, whose source has
        /// unsaved changes. A document appears twice if two frames point to it. Must run before
        /// DebugFinished nulls CallStack.
        /// </summary>
        private List<IDbObjectDocument> GetDocumentsWithModifiedSchemaObjects()
        {
            IDocumentService documentService = ServiceManager.Documents;
            if (documentService == null || CallStack == null)
                return null;

            List<IDbObjectDocument> dirtyDbObjects = new List<IDbObjectDocument>();
            foreach (IStackFrame frame in CallStack)
            {
                if (frame == null || frame.DocumentContext == null)
                    continue;

                IDbObjectDocument dbObjectDoc = documentService.FindDocument(frame.DocumentContext.Document) as IDbObjectDocument;
                if (dbObjectDoc != null && dbObjectDoc.Modified)
                    dirtyDbObjects.Add(dbObjectDoc);
            }

            return dirtyDbObjects;
        }

        /// <summary>
        /// One dirty object gets a single-line question and several get a bulleted list of full
        /// names. Yes (index 0) saves each document if dirty and then compiles it. An exception
        /// from Save or Compile stops the loop, leaves the later documents untouched, and reaches
        /// TrySaveDbObjects.
        /// </summary>
        private void SaveDbObjects(List<IDbObjectDocument> dbObjects)
        {
            StringBuilder sb = new StringBuilder(512);
            if (dbObjects.Count == 1)
                sb.AppendFormat(DebuggerSR.SaveSchemaObjectBeforeDebugging, dbObjects[0].DbObject.FullName);
            else
            {
                sb.AppendLine(DebuggerSR.SaveSchemaObjectsBeforeDebugging).AppendLine();
                foreach (var dirtyDoc in dbObjects)
                    sb.AppendLine("    - " + dirtyDoc.DbObject.FullName);
            }
            
            if (ServiceManager.Messages.ShowMessage(null, sb.ToString(),
                                     Application.SafeTopLevelCaptionFormat,
                                     new [] { GlossaryRes.YesButton, GlossaryRes.NoButton },
                                     0, 1, MessageIcon.Information) == 0)
            {
                IDocumentService svc = ServiceManager.Documents;
                foreach (var dirtyDoc in dbObjects)
                {
                    svc.SaveDocument(dirtyDoc, SaveOptions.Asking | SaveOptions.SaveIfDirty, null);
                    dirtyDoc.Compile(true, false);
                }
            }
        }
        
        /// <summary>
        /// Creates the debugger lazily from the stored "type, assembly" string and caches it in the
        /// registration, so later sessions reuse the same instance. An unknown id, or a created
        /// object that is not an IDebugger, yields null.
        /// </summary>
        private IDebugger CreateDebugger(Guid debuggerId)
        {
            IDebugger debugger = null;
            DebuggerRegistration info;
            if (m_debuggerRegistry.TryGetValue(debuggerId, out info))
            {
                if (info.DebuggerInstance == null)
                    info.DebuggerInstance = MiscUtils.CreateInstanceWithContainer(info.DebuggerInfo.Type, Guid.Empty) as IDebugger;
                debugger = info.DebuggerInstance;
            }
            return debugger;
        }

        /// <summary>
        /// Order matters. Status goes to Starting first so command bars reflect it. The debugger
        /// and connection handlers are hooked before the debugger can raise anything, and the
        /// run-to breakpoint is placed before start. Listeners of Starting may cancel, which
        /// returns false so the caller aborts. Errors are cleared only once the start goes ahead.
        /// </summary>
        private bool StartDebugSession()
        {
            bool ret = false;

            Status = DebugStatus.Starting;
            
            // prepare debugger
            m_debugger = CreateDebugger(m_initialDebugTarget.DebuggerId);
            SubscribeDebuggerEvents(m_debugger, true);

            // connect to server service events
            SubscribeConnectionServiceEvents(true);
            
            // set initial breakpoint
            AddbreakpointToDebugDocument((IDebugDocument)DebugContext.Document, m_initialDebugTarget.RunToPoint);

            // raise event
            DebugStartingEventArgs eventArgs = new DebugStartingEventArgs(m_initialDebugTarget, DebugContext);
            // Fired after the initial breakpoint is set, so a cancelling listener leaves it in
            // place until SendTerminationSiganl reaches FinishDebug, which removes it.
            EventUtils.Fire(Starting, this, eventArgs);

            if (!eventArgs.Cancel)
            {
                // remove errors
                ClearErrors();

                // start debugger
                m_debugger.Start(DebugContext);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// If the debugged document can hold errors, the error is attached to it (span empty).
        /// Otherwise a standalone Error with the context's editor factory id goes into the error
        /// list. Either way the error list is activated and the message is written to the "Debug"
        /// output pane, which becomes active.
        /// </summary>
        private void ProcessError(Exception exception)
        {
            IErrorProvider errorProvider = ServiceManager.Documents.FindDocument(DebugContext.DocumentMoniker) as IErrorProvider;
            IError error;
            if (errorProvider != null)
            {
                error = errorProvider.AddError(ErrorCategory.Error, exception.Message,
                                                     DebugContext.DocumentMoniker, new TextSpan());
            }
            else
            {
                error = new Error(null,
                                  ErrorCategory.Error, exception.Message, DebugContext.DocumentMoniker, new TextSpan())
                            {
                                EditorFactoryId = DebugContext.EditorFactoryId
                            };
                ServiceManager.ErrorList.Add(error);
            }
            ServiceManager.ErrorList.Window.Activate();
            ServiceManager.Output.OutputErrorString("Debug", exception.Message, error);
            ServiceManager.Output.ActivePane = "Debug";
        }

        /// <summary>
        /// In input mode, it matches Input or InputOutput parameters. In output mode, it matches
        /// Output or InputOutput, plus ReturnValue only when the command is not a procedure. For
        /// example, a procedure whose only parameter is a ReturnValue returns false in output mode,
        /// while a function with the same parameter returns true.
        /// </summary>
        private bool HasParameters(IDbCommand command, bool inputParameters, bool isProcedure)
        {
            foreach (IDbDataParameter parameter in command.Parameters)
            {
                if (!inputParameters)
                {
                    if (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.InputOutput ||
                        (!isProcedure && parameter.Direction == ParameterDirection.ReturnValue))
                        return true;
                }
                if (inputParameters)
                {
                    if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Skipped when the shell is shutting down or the user turned output parameters off.
        /// Otherwise, if the finished command has output-type parameters, it shows them in a
        /// read-only parameters form after execution, with the "show out params" box checked and
        /// disabled.
        /// </summary>
        private void ShowOutputParametersAfterExecution(IDebugContext debugContext, EventArgs e)
        {
            if (m_terminatedByDisconnect || !ShowOutputParams(debugContext))
                return;

            var args = e as DebugTargetSessionFinishedEventArgs;
            if (args != null && args.Command != null && args.DbObject != null &&
                HasParameters(args.Command, false, args.DbObject.ObjectType == "Procedure"))
            {
                var parControl =
                    (ParametersControl)
                    ServiceManager.GetContainer(DebugUtils.GetConnectionSupport().Provider)
                        .Resolve<IParametersControl>();
                parControl.AfterExecute = true;
                parControl.EditableCollection = false;
                ParametersForm dlg = new ParametersForm(args.Command.Parameters, parControl)
                                         {
                                             ShowOutParamsVisible = true,
                                             ShowOutParamsEnabled = false,
                                             ShowOutParams = true
                                         };
                dlg.ShowDialog(ServiceManager.MainWindow);
            }
        }

        /// <summary>
        /// Switches the window layout and the "Debug" UI context together so debug-only windows and
        /// commands appear and disappear as one.
        /// </summary>
        private void SwitchToDebugLayout(bool debug)
        {
            ServiceManager.Windows.Layout = debug ? WindowsLayout.Debug : WindowsLayout.Default;
            ServiceManager.GetService<IUIContextsService>().SetUIContextActive("Debug", debug);
        }

        /// <summary>
        /// Runs once per session thanks to m_canceled. It marks Terminated unless a restart is in
        /// progress, dismisses a pending restart question, resets breakpoint runtime spans and
        /// fires BeforeTerminate. Unless the shell is closing, it then reactivates the debugged
        /// document, logs the finish time, drops the temporary breakpoint and leaves the debug
        /// layout.
        /// </summary>
        private void FinishDebug()
        {
            if (m_canceled)
                return;
            m_canceled = true;

            // Terminating is kept as is because Debugger_Finished and DebuggerStopped use it to
            // recognise a restart.
            if (Status != DebugStatus.Terminating)
                Status = DebugStatus.Terminated;

            // close the restart question if it is still shown
            if (m_restartDebugSessionTaskPageBox != null && m_restartDebugSessionTaskPageBox.Visible)
                m_restartDebugSessionTaskPageBox.DialogResult = DialogResult.Cancel;

            // restore breakpoint positions
            foreach (IBreakpoint breakpoint in BreakpointManager.GetGeneralBreakpoints())
            {
                BreakpointLocation location = breakpoint.Location;
                // During a session the runtime span can differ from the span shown in the editor;
                // resetting it makes the next session start from the positions the user sees.
                if (location.EditorSpan != location.RuntimeSpan)
                    breakpoint.UpdateRuntimeSpan(location.EditorSpan);
            }

            EventUtils.Fire(BeforeTerminate, this);

            if (!m_terminatedByDisconnect)
            {
                IDocument document = DebugContext != null
                    ? ServiceManager.Documents?.FindDocument(DebugContext.DocumentMoniker)
                    : null;
                if (document != null)
                    ServiceManager.Documents.ActiveDocument = document;

                ServiceManager.Output?.OutputString("Debug", String.Format(DebuggerSR.DebugFinishedOutput, DateTime.Now), false);
                RemovebreakpointFromDebugDocument();

                // hide debug layout
                if (Status != DebugStatus.Terminating)
                    SwitchToDebugLayout(false);
            }
        }

        /// <summary>
        /// Full teardown: FinishDebug first (it does nothing if it already ran), then the flags are
        /// reset for the next session. The debugger is unhooked before m_debugger is nulled. Status
        /// becomes None unless a restart is pending, and AfterTerminate fires last, when everything
        /// is cleared.
        /// </summary>
        private void DebugFinished()
        {
            FinishDebug();

            m_terminatedByDisconnect = false;
            m_modified = false;
            m_canceled = false;

            SubscribeDebuggerEvents(m_debugger, false);
            SubscribeConnectionServiceEvents(false);

            m_debugger = null;
            DebugContext = null;
            CallStack = null;

            if (Status != DebugStatus.Terminating)
                Status = DebugStatus.None;

            EventUtils.Fire(AfterTerminate, this);
            ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
        }

        #endregion Private methods
        
        #region Event Handling Methods

        private void SubscribeProjectServiceEvents(IProjectService projectService)
        {
            projectService.ProjectClosing += ProjectService_ProjectClosing;
        }

        private void UnsubscribeProjectServiceEvents(IProjectService projectService)
        {
            projectService.ProjectClosing -= ProjectService_ProjectClosing;
        }

        private void SubscribeDataConnectionServiceEvents(IDataConnectionService dataConnectionService)
        {
            dataConnectionService.ConnectionRemoved += ConnectionRemoved;
        }

        private void UnsubscribeDataConnectionServiceEvents(IDataConnectionService dataConnectionService)
        {
            dataConnectionService.ConnectionRemoved -= ConnectionRemoved;
        }

        /// <summary>
        /// Used only on unload, through DoIfServiceCreated, mirroring the direct subscription in
        /// SubscribeEvents.
        /// </summary>
        private void UnsubscribeShellEvents(IShell shell)
        {
            shell.Closing -= Shell_Closing;
        }
        
        /// <summary>
        /// Detaches the same five document events SubscribeEvents attached.
        /// </summary>
        private void UnsubscribeDocumentServiceEvents(IDocumentService documentService)
        {
            documentService.DocumentSaving -= Documents_DocumentSaving;
            documentService.DocumentMonikerChanged -= Documents_DocumentMonikerChanged;
            documentService.DocumentReloaded -= Documents_DocumentReloaded;
            documentService.DocumentClosing -= Documents_DocumentClosing;
            documentService.DocumentChanged -= Documents_DocumentChanged;
        }

        /// <summary>
        /// Called when m_dbgr finishes its preliminary run. Three cases abort the session: the run
        /// failed, DebugContext was cleared meanwhile, or StartDebugSession returned false (for
        /// example, a Starting listener cancelled).
        /// </summary>
        private void OperationsDone(object sender, AsyncOperationEventArgs e)
        {
            if (!m_dbgr.IsSucceeded || DebugContext == null || !StartDebugSession())
                SendTerminationSiganl(true);
        }

        /// <summary>
        /// Only MessageException failures are rethrown here so they surface to the caller's
        /// exception handling; other failures take no action in this handler.
        /// </summary>
        private void OperationsFailed(object sender, AsyncExceptionEventArgs e)
        {
            if (e.Exception is MessageException)
                throw e.Exception;
        }

        /// <summary>
        /// Whether or not a session existed, if closing still goes ahead the disconnect flag is
        /// set, so the debugger events raised during shutdown skip dialogs and UI work.
        /// </summary>
        private void Shell_Closing(ref bool cancel)
        {
            // cancel shell closing if debugger is started (debug process may have remaining resources 
            // which must be released by user, otherwise this resources will leak) 
            if (this.IsStarted() && !cancel)
                cancel = !TerminateDebug(true);
            if (!cancel)
                m_terminatedByDisconnect = true;
        }

        /// <summary>
        /// Only a save that would actually replace the debugged source asks first: a new document,
        /// or the options exactly Asking|SaveIfDirty or None. Other option combinations save
        /// without interruption. Agreeing terminates without a second confirmation and lets the
        /// save proceed; refusing cancels the save.
        /// </summary>
        private void Documents_DocumentSaving(IDocument document, ref SaveOptions saveOption, ref string docPath, ref bool cancel)
        {
            // if the file is being debugged terminates the debug session
            if (this.IsStarted() &&
                Status != DebugStatus.Terminating && IsDocumentDebugging(document.Moniker) &&
                (document.IsNew || saveOption == (SaveOptions.Asking | SaveOptions.SaveIfDirty) || saveOption == SaveOptions.None))
            {
                if (ServiceManager.Messages.AskQuestion(null, DebuggerSR.TerminateDebugForSave))
                {
                    TerminateDebug(false);
                    return;
                }
                
                // cancel saving if user has refused terminating debug session
                cancel = true;
            }
        }
        
        /// <summary>
        /// Keeps frames pointing at the new moniker after a rename. The frame's context is cast to
        /// the concrete DocumentContext to write it, and the call stack window is republished only
        /// if a frame changed. Breakpoints are moved to the new moniker even when no session is
        /// running.
        /// </summary>
        private void Documents_DocumentMonikerChanged(IDocument document, string oldMoniker)
        {
            bool callStackChanged = false;
            IList<IStackFrame> callstack = CallStack;

            if (callstack != null)
            {
                foreach (IStackFrame frame in callstack)
                {
                    if (frame.DocumentContext.Document == oldMoniker)
                    {
                        ((DocumentContext)frame.DocumentContext).Document = document.Moniker;
                        callStackChanged = true;
                    }
                }
            }
            
            // update callstack
            if (callStackChanged)
                CallStackManager.CallStack = CallStack;

            // update breakpoints
            BreakpointManager.ChangeDocument(oldMoniker, document.Moniker);
        }

        /// <summary>
        /// Records only the first relevant change of a session; IsModified then decides on each
        /// step whether documents are still dirty.
        /// </summary>
        private void Documents_DocumentChanged(IDocument document)
        {
            if (this.IsStarted() && !m_modified && IsCheckingForDebug(document))
                m_modified = true;
        }
        
        /// <summary>
        /// Only a running session reacts, and only to a reload of the document the session was
        /// started from. A plain document, or a pinned database object document, ends the session
        /// and gets a warning in its error list. An unpinned database object document is left alone
        /// and debugging continues.
        /// </summary>
        private void Documents_DocumentReloaded(IDocument document)
        {
            // terminate debug session if debug document has been modified externally 
            if (this.IsRunning() && Status != DebugStatus.Terminating)
            {
                if (document?.Moniker == DebugContext?.DocumentMoniker)
                {
                    IDbObjectDocument dbObjectDocument = document as IDbObjectDocument;
                    if (dbObjectDocument == null || dbObjectDocument.IsPinned)
                    {
                        TerminateDebug(false);
                        string message;
                        if (dbObjectDocument == null)
                            message = string.Format(CultureInfo.InvariantCulture, DebuggerSR.ModifyDocumentDuringDebug, document?.Name);
                        else
                            message = string.Format(CultureInfo.InvariantCulture, DebuggerSR.ModifyObjectDuringDebug, dbObjectDocument?.DbObject?.Name ?? "UNKNOWN");
                        // add error
                        ((IErrorProvider)document)?.AddError(ErrorCategory.Warning, message, document?.Moniker, new TextSpan());
                        ServiceManager.ErrorList?.Window?.ShowNoActivate();
                    }
                }
            }
        }

        /// <summary>
        /// finalize is set to true when a restart is in progress or the user declined to terminate;
        /// when termination succeeds it is left unchanged.
        /// </summary>
        private void Documents_DocumentClosing(IDocument document, ref bool finalize)
        {
            // terminate debug session if debug document is closing
            if (this.IsStarted() && IsDocumentDebugging(document.Moniker))
            {
                if (Status == DebugStatus.Terminating || !TerminateDebug(true))
                    finalize = true;
            }
        }

        /// <summary>
        /// Cancels project closing when the user declines to stop the running session; an already
        /// cancelled close is not questioned.
        /// </summary>
        private void ProjectService_ProjectClosing(IProject project, ref bool cancel)
        {
            // terminate debug session if debugged document is being closed
            if (!cancel && this.IsStarted() && !TerminateDebug(true))
                cancel = true;
        }

        /// <summary>
        /// Ends the session without confirmation when the removed connection is the one the current
        /// DebugContext uses; contexts of another implementation are ignored.
        /// </summary>
        private void ConnectionRemoved(object sender, IDataConnection e)
        {
            DebugContext debugContext = DebugContext as DebugContext;
            if (this.IsStarted() && debugContext != null && debugContext.ConnectionSupport.DataConnection == e)
                TerminateDebug(false);
        }

        /// <summary>
        /// Rebuilds each frame's full object name from its owner parts and module name through the
        /// provider's converter and compares it with plain string equality. For example, owner
        /// parts ["a", "b"] are first built into one qualified owner and then combined with the
        /// module name. True means a frame on the stack runs that object.
        /// </summary>
        private bool IsObscureSchemaObject(IDataConnectionSupport connectionSupport, string objectName)
        {
            IList<IStackFrame> callStack = CallStack;
            if (callStack != null)
            {
                ISchemaObjectNameConverter converter = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
                foreach (IStackFrame frame in callStack)
                {
                    FrameInfo info = frame.Info;
                    string frameObjName = converter.Build(ConvertToObjectFullName(converter, info.ModuleOwner), info.ModuleName);
                    if (frameObjName == objectName)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A single-part owner is returned as is, and multiple parts are joined by the converter. A
        /// null owner gives null, which is passed on to converter.Build in IsObscureSchemaObject.
        /// </summary>
        private string ConvertToObjectFullName(ISchemaObjectNameConverter svc, string[] nameParts)
        {
            if (nameParts != null)
            {
                if (nameParts.Length <= 1)
                    return nameParts[0];
                return svc.Build(nameParts);
            }
            return null;
        }

        /// <summary>
        /// Any state change that leaves the current connection closed ends the session without
        /// asking, unless the shell is already shutting down.
        /// </summary>
        private void OnConnectionStateChange(object sender, EventArgs e)
        {
            if (!m_terminatedByDisconnect && !DebugUtils.GetConnectionSupport().IsOpen)
                TerminateDebug(false);
        }

        /// <summary>
        /// Dropping an object whose code is on the current call stack ends the session.
        /// </summary>
        private void DbObjectManager_ObjectRemoved(object sender, DbObjectEventArgs e)
        {
            if (IsObscureSchemaObject(e.DbObject.ConnectionSupport, e.DbObject.FullName))
                TerminateDebug(false);
        }

        /// <summary>
        /// Renaming an object on the stack is matched by its old name; the user is warned with both
        /// names before the session ends.
        /// </summary>
        private void DbObjectManager_ObjectRenamed(object sender, DbObjectRenamedEventArgs e)
        {
            if (IsObscureSchemaObject(e.DbObject.ConnectionSupport, e.OldFullName))
            {
                ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, DebuggerSR.RenameObjectDuringDebug, e.OldFullName, e.NewFullName);
                TerminateDebug(false);
            }
        }

        /// <summary>
        /// Status is set here, after the debugger reports its start, not in StartDebugSession, so
        /// commands enabled by Running only become available once the engine is actually live.
        /// </summary>
        private void Debugger_Started(object sender, EventArgs e)
        {
            // change debug status (must be called after 'Start' event raised)
            Status = DebugStatus.Running;
            
            // show debug layout
            SwitchToDebugLayout(true);

            // output debug started timestamp
            ServiceManager.Output.OutputString("Debug", String.Format(DebuggerSR.DebugStartedOutput, DateTime.Now), true);
            ServiceManager.StatusBar.SetText(GlossaryRes.Ready);


            EventUtils.Fire(Started, this, new DebugEventArgs(DebugContext));
        }
        
        private void Debugger_Break(object sender, DebugBreakEventArgs e)
        {
            // A Created break leaves Status unchanged and does not raise Break below. The top
            // frame's document is still opened and focused, and any temporary breakpoint is
            // removed.
            if (e.BreakReason != BreakReason.Created)
                Status = DebugStatus.Break;

            // update callstack
            CallStack = e.CallStack;
            
            // remove breakpoint from initial db object
            RemovebreakpointFromDebugDocument();

            // get top frame
            IStackFrame topFrame = e.CallStack[0];

            // open document
            string document = topFrame.DocumentContext.Document;
            IDocument doc;
            if (!ServiceManager.Documents.IsFileDocument(document) || document.ToLower().EndsWith(".sql") || document.ToLower().EndsWith(".qry"))
            {
                try
                {
                    doc = DebugUtils.OpenEditor(document, topFrame.DocumentContext.EditorFactoryId);
                }
                catch (Exception ex)
                {
                    // On an open failure, the user picks Ignore or Abort. Abort terminates, which
                    // sets Status to Terminated, so the handler stops; Ignore continues with no
                    // document.
                    ShowMessageForContinue(ex.Message);
                    if (Status == DebugStatus.Terminated)
                        return;
                    else
                        doc = null;
                }
            }
            else
            {
                doc = ServiceManager.Documents.FindDocument(document);
                if (doc == null)
                {
                    doc = ServiceManager.Documents.CreateDocument("debug.sql", "Code", topFrame.DocumentContext.EditorFactoryId, true,
                                                                  null, null, null);
                    doc?.Load(document);
                }
            }
            
            // focus debugged document
            if (doc != null)
            {
                if (doc.Window == null)
                    ServiceManager.Windows.CreateDocumentWindow(doc);
                doc.Window.Activate();

                IDbObjectDocument dbDoc = doc as IDbObjectDocument;
                if (dbDoc != null)
                    dbDoc.Window.ActiveView = dbDoc.Views["Code"];
                
                // The call stack window and Break listeners are updated only for a real pause; a
                // Created break skips them.
                if (Status == DebugStatus.Break && e.BreakReason != BreakReason.Created)
                {
                    CallStackManager.CallStack = e.CallStack;
                    EventUtils.Fire(Break, this, e);
                }

                if (e.BreakReason == BreakReason.Exception)
                {
                    int line = topFrame.DocumentContext.StatementRange.Top + 1;

                    // '&' mnemonic markers are stripped so the button names read naturally in the
                    // message text, for example "&Ignore" becomes "Ignore".
                    string labelIgnore = GlossaryRes.IgnoreButton.Replace("&", "");
                    string labelAbort = GlossaryRes.AbortButton.Replace("&", "");
                    string message = String.Format(DebuggerSR.ExceptionOccurred, line, labelIgnore, labelAbort);
                    ShowMessageForContinue(message);
                }
            }
            else
            {
                // continue debug (step into)
                m_debugger.Continue(StepKind.Into);
            }
        }

        /// <summary>
        /// Ignore (index 0, the default) leaves the session as it is; Abort (index 1, also the
        /// answer for a dismissed box) terminates without further confirmation.
        /// </summary>
        private void ShowMessageForContinue(string message)
        {
            if (ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, 
                message, ServiceManager.Messages.DefaultCaption, new[] { GlossaryRes.IgnoreButton, GlossaryRes.AbortButton }, 0, 1,
                                                                     MessageIcon.Error) == 1)
            {
                TerminateDebug(false);
            }
        }

        /// <summary>
        /// Before each command runs, it lets the user enter input parameter values, and cancels
        /// execution unless the dialog returns OK. The "show out params" box is enabled only when
        /// the document supports that property and the command has output-type parameters; the
        /// user's choice is then stored back on the document.
        /// </summary>
        private void Debugger_PreparingExecution(object sender, CancelEventArgs e)
        {
            if (m_terminatedByDisconnect)
                return;
            
            DebugTargetSessionPreparingEventArgs args = e as DebugTargetSessionPreparingEventArgs;
            if (args != null && args.Command != null && HasParameters(args.Command, true, true))
            {
                var parControl =
                    (ParametersControl)
                    ServiceManager.GetContainer(DebugUtils.GetConnectionSupport().Provider)
                        .Resolve<IParametersControl>();
                parControl.Connection = args.Command.Connection;
                ParametersForm dlg = new ParametersForm(args.Command.Parameters, parControl);
                bool editable = false;
                MiscUtils.DoIfImplements<IPropertyProvider>(GetDbObjectDocument(DebugContext),
                                         pp => editable = pp.IsPropertySupported("ShowOutParams"),
                                         null);
                dlg.ShowOutParamsVisible = true;
                dlg.ShowOutParamsEnabled =
                    editable &&
                    HasParameters(args.Command, false,
                        GetDbObjectDocument(DebugContext) != null && GetDbObjectDocument(DebugContext).DbObject.ObjectType == "Procedure");
                dlg.ShowOutParams = ShowOutputParams(DebugContext);
                e.Cancel = dlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK;

                IPropertyProvider propertyProvider = (IPropertyProvider)GetDbObjectDocument(DebugContext);
                if (propertyProvider != null && propertyProvider.IsPropertySupported("ShowOutParams"))
                    propertyProvider.SetProperty("ShowOutParams", dlg.ShowOutParams);
            }
        }

        /// <summary>
        /// Hands each batch's affected-row count and result set to the debugged document, unless
        /// the shell is closing; a document that is not a debug document simply receives nothing.
        /// </summary>
        private void Debugger_BatchExecutionCompleted(object sender, BatchExecutedEventArgs e)
        {
            if (!m_terminatedByDisconnect)
            {
                IDebugDocument document = ServiceManager.Documents.FindDocument(DebugContext.DocumentMoniker) as IDebugDocument;
                document?.ProcessBatchExecutionResults(e.Command, e.RecordsAffected, e.ResultSet);
            }
        }

        /// <summary>
        /// The context is captured first because SendTerminationSiganl can reach DebugFinished,
        /// which sets DebugContext to null. FinishDebug runs before the stop so the UI is reset,
        /// and output parameters are shown last with the captured context.
        /// </summary>
        private void Debugger_ExecutionDone(object sender, EventArgs e)
        {
            if (!this.IsStarted())
                return;

            IDebugContext debugContext = DebugContext;
            FinishDebug();
            SendTerminationSiganl(false);
            ShowOutputParametersAfterExecution(debugContext, e);
        }

        /// <summary>
        /// The dirty list is taken before DebugFinished nulls the call stack. If Status is still
        /// Terminating afterwards, this stop was a restart and DebuggerStopped starts the next
        /// session. Any exception goes to the shell's handler instead of back into the debugger.
        /// </summary>
        private void Debugger_Finished(object sender, EventArgs e)
        {
            if (!this.IsStarted())
                return;

            try
            {
                var dirtyDbObjects = GetDocumentsWithModifiedSchemaObjects();

                // finish debug session
                DebugFinished();

                if(Status == DebugStatus.Terminating)                
                    DebuggerStopped(dirtyDbObjects);                
            }
            catch(Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }

        /// <summary>
        /// Saves and compiles dirty objects, then starts again from the remembered target. The
        /// finally block covers a restart that never left Terminating, for example after a compile
        /// failure or a refused start, by setting Status to None and restoring the default layout.
        /// </summary>
        private void DebuggerStopped(List<IDbObjectDocument> dirtyDbObjects)
        {
            try
            {
                if (TrySaveDbObjects(dirtyDbObjects))
                    StartDebug(PrepareDebugTarget());
            }
            catch(Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }

            finally
            {
                if (Status == DebugStatus.Terminating)
                {
                    Status = DebugStatus.None;
                    // hide debug layout
                    SwitchToDebugLayout(false);
                }
            }
        }

        /// <summary>
        /// False only when saving or compiling threw. A compilation failure is reported with the
        /// object's name and the server message, filling the format built from CantStartDebug plus
        /// a "{1}" line. Declining to save still returns true, so the restart goes ahead with the
        /// stored objects.
        /// </summary>
        private bool TrySaveDbObjects(List<IDbObjectDocument> dirtyDbObjects)
        {
            bool result = true;
            try
            {
                //save and compile modified db objects before restart debug
                if (dirtyDbObjects != null && dirtyDbObjects.Count > 0)
                    SaveDbObjects(dirtyDbObjects);
            }
            
            catch (DbObjectCompilationException ex)
            {
                result = false;
                ServiceManager.Messages.ShowError(null, DebuggerSR.CantStartDebug + Environment.NewLine + "{1}",
                                                                 ex.DbObject.Name, ex.Message);
            }
            catch(Exception ex)
            {
                result = false;
                ServiceManager.HandleException(this, ex);
            }
            return result;
        }

        /// <summary>
        /// Skipped entirely during shell shutdown. For each reported error, the moniker, error
        /// provider and editor factory id are taken from the debug context when missing, and the
        /// error is added to its document or to the error list. The error is also written to the
        /// "Debug" pane.
        /// </summary>
        private void Debugger_Error(object sender, DebugErrorEventArgs e)
        {
            if (m_terminatedByDisconnect)
                return;

            bool validateSession = e.FailedSessionType == SessionType.Validation;
            // handle errors
            if (e.Errors != null)
            {
                foreach (IError error in e.Errors)
                {
                    if (String.IsNullOrEmpty(error.Moniker))
                        error.Moniker = DebugContext.DocumentMoniker;
                    if (error.ErrorProvider == null)
                        error.ErrorProvider = ServiceManager.Documents.FindDocument(error.Moniker) as IErrorProvider;
                    if (error.EditorFactoryId == Guid.Empty)
                        error.EditorFactoryId = DebugContext.EditorFactoryId;
                    if (error.ErrorProvider != null)
                        error.ErrorProvider.AddError(error.Category, error.Description, error.Moniker, error.Span);
                    else
                        ServiceManager.ErrorList.Add(error);

                    string errorMessage;
                    if (error.Category != ErrorCategory.Message)
                        errorMessage = error.Line > 0
                                         ? string.Format(SR.ErrorWithPosition, error.Line, error.Column, error.Description)
                                         : string.Format(DbErrorsRes.ErrorGeneral, error.Description);
                    else
                        errorMessage = error.Description;
                    errorMessage = error.Moniker + ": " + errorMessage;
                    ServiceManager.Output.OutputErrorString("Debug", errorMessage, error);
                }
            }

            // handle exception
            if (e.Exception != null)
            {
                // The exception type decides what happens. Internal errors are only logged to the
                // document and output, and the session continues. Invalid and Fatal are shown, or
                // just traced during a validation session, and Fatal also terminates. NotSupported
                // is logged, explained (with its help keyword when there is one) and terminates.
                // Other types are ignored.
                switch (e.ErrorType)
                {
                    default:
                        return;

                    case DebugErrorType.Internal:
                        ProcessError(e.Exception);
                        return;

                    case DebugErrorType.Invalid:
                    case DebugErrorType.Fatal:

                        if (validateSession)
                            Tracer.WriteException(e.Exception);
                        else
                            ServiceManager.Messages.ShowError(null, e.Exception);

                        if (e.ErrorType == DebugErrorType.Fatal)
                            TerminateDebug(false);
                        return;

                    case DebugErrorType.NotSupported:

                        ProcessError(e.Exception);
                        DebugException ex = e.Exception as DebugException;
                        if (validateSession)
                            Tracer.WriteException(ex);
                        else if (ex != null && !string.IsNullOrEmpty(ex.HelpKeyword))
                            ServiceManager.Messages.ShowMessage(null, ex.Message, ServiceManager.Shell.ApplicationName,
                                ex.HelpKeyword,
                                new[] {GlossaryRes.OkButton}, 0, 0,
                                MessageIcon.Error);
                        else
                            ServiceManager.HandleException(sender, e.Exception);

                        TerminateDebug(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Re-raises the debugger's frame notification with this service as sender, so listeners
        /// need not know the concrete debugger.
        /// </summary>
        private void Debugger_StackFramePushed(object sender, StackFramePushedEventArgs e)
        {
            StackFramePushed?.Invoke(this, e);
        }
        #endregion

        #region IDebuggerService Members

        /// <summary>
        /// Gets debugger status.
        /// </summary>
        public DebugStatus Status
        {
            // Read under the lock so status checks from debugger callbacks see a consistent value.
            get
            {
                lock (m_syncObj)
                    return m_status;
            }

            // Compares and assigns under the lock, then refreshes the command bars outside it and
            // only on a real change, so setting the same status twice does no UI work.
            private set
            {
                bool changed = false;
                lock (m_syncObj)
                {
                    if (changed = (m_status != value))
                    {
                        m_status = value;
                    }
                }

                // update user interface
                if (changed)
                    ServiceManager.CommandBars.UpdateControls();
            }
        }

        /// <summary>
        /// Gets debug context for current debug session.
        /// </summary>
        public IDebugContext DebugContext { get; private set; }

        /// <summary>
        /// Checkes debbuger service that is currently running debugging of specified document
        /// </summary>
        public bool IsDocumentDebugging(string moniker)
        {
            // Checks every frame of the last call stack, not only the starting document, so a
            // document reached by stepping into nested calls also counts. Before the first break
            // the stack is null and the answer is false.
            bool ret = false;
            if (this.IsStarted())
            {
                IList<IStackFrame> frames = CallStack;
                if (frames != null)
                {
                    foreach (IStackFrame frame in frames)
                    {
                        if (ret = MiscUtils.CompareMonikers(frame.DocumentContext.Document, moniker))
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Starts debug session.
        /// </summary>
        public void StartDebug(DebugTarget target)
        {
            // Refused outright while the shell is shutting down, when validation fails, or when
            // the user cancels the save prompt; in those cases Status and the stored target are
            // left untouched.
            Guard.ArgumentNotNull(target, "debugTarget");
            if (m_terminatedByDisconnect || !PrepareDebugTarget(target) || !PrepareDebug(target))
                return;

            // Stored before anything can fail, so a later restart reuses exactly this target.
            m_initialDebugTarget = target;
            try
            {
                Status = DebugStatus.Preparing;
                IDebugContext debugContext = target.Container.Resolve<IDebugContext>(target);
                DebugContext = debugContext;

                // start db debugger
                bool result = IsQueryTextExist();
                // Empty query text leaves result false, and the session is torn down at once by
                // the abort below.
                if (result)
                {
                    IDebuggerInfo info = GetDebuggerInfo(DebugContext.DebuggerId);
                    // Custom engines, and compile-object debuggers with a database object, go
                    // through m_dbgr first; its Done event later calls StartDebugSession from
                    // OperationsDone. Every other debugger starts directly.
                    if (info.CustomEngine || (info.CompileObject && ((DebugContext)DebugContext).DbObject != null))
                    {
                        m_dbgr.Run(info, DebugContext);
                    }
                    else
                    {
                        result = StartDebugSession();
                    }
                }
                // restore debugger status and prepare UI
                if (!result)
                    SendTerminationSiganl(true);
            }
            catch (Exception e)
            {
                // Any exception during preparation is shown and the half-started session is
                // aborted, which resets Status through DebugFinished or the debugger's stop.
                ServiceManager.Messages.ShowError(null, e);
                SendTerminationSiganl(true);
            }
        }

        /// <summary>
        /// Sends to debugger a command for further program walkthrough.
        /// </summary>
        /// <param name="kind">Last step (Into/Over/Out...).</param>
        public void Continue(StepKind kind)
        {
            // Only valid while a session is debugging. If the user cancels the restart question
            // nothing happens. Otherwise Resuming fires first, then the session is either
            // restarted, because sources changed and a restart was chosen, or stepped with the
            // given kind.
            if (!this.IsDebugging())
                throw new InvalidOperationException();            

            bool saveAndRestart;
            if (CheckForRestartNedeed(out saveAndRestart))
            {
                Status = DebugStatus.Resuming;
                EventUtils.Fire(Resuming, this, new DebugEventArgs(DebugContext));
                if (saveAndRestart)
                {
                    Restart();
                }
                else
                    m_debugger.Continue(kind);
            }
        }

        /// <summary>
        /// Causes debugged program to break imidiatelly.
        /// </summary>
        public void CauseBreak()
        {
            // A second request while Pausing is ignored, so the debugger receives only one break
            // request until the pause arrives.
            if (!this.IsDebugging())
                throw new InvalidOperationException();

            if (Status != DebugStatus.Pausing)
            {
                Status = DebugStatus.Pausing;
                m_debugger.CauseBreak();
            }
        }

        /// <summary>
        /// Runs to specified cursor position.
        /// </summary>
        public void RunToCursor(IDebugDocument document, Point cursorPosition)
        {
            // Implemented as a temporary breakpoint plus a step over; Debugger_Break removes the
            // breakpoint at the next pause, wherever execution stops.
            Guard.ArgumentNotNull(document, "document");
            if (!this.IsDebugging())
                return;
            AddbreakpointToDebugDocument(document, cursorPosition);
            if (this.IsDebugging())
                Continue(StepKind.Over);
        }

        /// <summary>
        /// Terminates debug session.
        /// </summary>
        /// <param name="queryConfirmation">Determines whether confirmation is necessary.</param>
        /// <returns>
        /// <b>true</b> if debug session terminated.
        /// <b>false</b> if user pressed <b>'No'</b> in confirmation.
        /// </returns>
        public bool TerminateDebug(bool queryConfirmation)
        {
            // Returns true when there is nothing to stop or it is already Terminated. A
            // Terminating listener can veto the stop, and the optional confirmation can refuse it.
            // Otherwise UI cleanup runs at once and the debugger is aborted. Because FinishDebug
            // sets Terminated, a second call returns true immediately.
            if (!this.IsStarted() || Status == DebugStatus.Terminated)
                return true;

            // query debugger to see whether user can cancel terminating
            DebugCancelEventArgs eventArgs = new DebugCancelEventArgs(DebugContext);
            EventUtils.Fire(Terminating, this, eventArgs);
            if (eventArgs.Cancel)
                return false;

            // confirm terminating
            if (queryConfirmation && !ServiceManager.Messages.AskQuestion(null, DebuggerSR.TerminateDebug))
                return false;
            
            // finish debug session
            FinishDebug();

            // imidiatelly abort debugger if it is not running
            SendTerminationSiganl(true);
            return true;
        }
        
        /// <summary>
        /// Setting Terminating before terminating does three things: FinishDebug keeps the debug
        /// layout, PrepareDebug skips its save prompt, and Debugger_Finished starts a new session
        /// through DebuggerStopped instead of ending here.
        /// </summary>
        public void Restart()
        {
            ServiceManager.StatusBar.SetText(DebuggerSR.DebugRestartingMessage);
            Status = DebugStatus.Terminating;
            TerminateDebug(false);
        }

        /// <summary>
        /// Gets information about particular debugger.
        /// </summary>
        public IDebuggerInfo GetDebuggerInfo(Guid debuggerId)
        {
            // Returns null for an id that was never registered by FindDebuggers.
            DebuggerRegistration reg;
            if (!m_debuggerRegistry.TryGetValue(debuggerId, out reg))
                return null;
            if (reg == null)
                return null;

            return reg.DebuggerInfo;
        }

        /// <summary>
        /// Returns variable metadata from current scope.
        /// </summary>
        public DebugVariable GetVariable(string name, IStackFrame stackFrame)
        {
            // Only answers while the session is waiting; otherwise null is returned without
            // touching the debugger.
            return this.IsWaiting() ? m_debugger.GetVariable(name, stackFrame) : null;
        }

        public IEnumerable<DebugVariable> GetVariables(IStackFrame stackFrame)
        {
            return this.IsWaiting() ? m_debugger.GetVariables(stackFrame) : null;
        }

        /// <summary>
        /// Silently ignored when not debugging. After the debugger accepts the value,
        /// VariableChanged tells other tool windows to refresh.
        /// </summary>
        public void SetVariable(DebugVariable variable, IStackFrame stackFrame, string value)
        {
            if (this.IsDebugging())
            {
                m_debugger.SetVariable(variable, stackFrame, value);
                EventUtils.Fire(VariableChanged, this, new EventArgs<DebugVariable>(variable));
            }
        }

        /// <summary>
        /// Returns valid point for specified position in specified source.
        /// </summary>
        public Point ValidateBreakpointPosition(Point point, string source)
        {
            // Outside a session the position is returned unchanged; during one, the debugger
            // decides where a breakpoint can actually sit.
            if (!this.IsDebugging())
                return point;
            return m_debugger.ValidateBreakpointPosition(point, source);
        }
        
        /// <summary>
        /// Occurs before debug session is started.
        /// </summary>
        public event EventHandler<DebugStartingEventArgs> Starting;

        /// <summary>
        /// Occurs when debug session is started.
        /// </summary>
        public event EventHandler<DebugEventArgs> Started;
        
        /// <summary>
        /// Occurs when the debug session being resumed.
        /// </summary>
        public event EventHandler<DebugEventArgs> Resuming;

        /// <summary>
        /// Occurs when debug session
        /// breaks program execution, usually begins message loop.
        /// </summary>
        public event EventHandler<DebugBreakEventArgs> Break;

        /// <summary>
        /// Occurs when debugger pushes a new stack frame.
        /// </summary>
        public event EventHandler<StackFramePushedEventArgs> StackFramePushed;

        /// <summary>
        /// Occurs when debug session is about to be terminated, 
        /// and user could cancel this terminating.
        /// </summary>
        public event EventHandler<DebugCancelEventArgs> Terminating;

        /// <summary>
        /// Occurs when 'terminate' action is pending, 
        /// and internals of debugger is still alive.
        /// </summary>
        public event EventHandler BeforeTerminate;

        /// <summary>
        /// Occurs when debug session is completely terminated.
        /// Use <see cref="DebuggerServiceExtensions.IsDebugging"/> to check 
        /// whether debug session is active.
        /// </summary>
        public event EventHandler AfterTerminate;
        
        /// <summary>
        /// Occurs when variable changed from another tool.
        /// </summary>
        public event EventHandler<EventArgs<DebugVariable>> VariableChanged;

        #endregion

        #region IService Members

        /// <summary>
        /// <see cref="IService.Load"/>.
        /// </summary>
        public void Load()
        {
            // create helpers
            m_dbgr = new DebugService();
            // m_dbgr must exist before SubscribeEvents attaches its Done and Failed handlers, and
            // the registry is filled before any StartDebug can look up a debugger.
            FindDebuggers();

            // subscribe service to events
            SubscribeEvents(true);
        }

        /// <summary>
        /// <see cref="IService.Unload"/>.
        /// </summary>
        public void Unload()
        {
            // unsubscribe service from events
            SubscribeEvents(false);
        }

        #endregion

        #region IPersistProjectOptions

        /// <summary>
        /// Reads child elements until the enclosing end element. "Breakpoints" and "Watches" are
        /// handed to the breakpoint and watch managers when they support project options, and other
        /// elements are skipped. It always reports success.
        /// </summary>
        public bool LoadProjectOptions(XmlTextReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
                if (reader.Name == "Breakpoints")
                {
                    IPersistProjectOptions persistable = ServiceManager.GetService<IBreakpointManager>() as IPersistProjectOptions;
                    if (persistable != null)
                        persistable.LoadProjectOptions(reader);
                }
                else if (reader.Name == "Watches")
                {
                    IPersistProjectOptions persistable = ServiceManager.GetService<IWatchManager>() as IPersistProjectOptions;
                    if (persistable != null)
                        persistable.LoadProjectOptions(reader);
                }
            }
            return true;
        }

        public bool SaveProjectOptions(XmlTextWriter writer)
        {
            return false;
        }

        #endregion
    }
}
