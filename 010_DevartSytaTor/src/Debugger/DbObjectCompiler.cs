/*
 * Compiles lists of database objects, their dependants or their references, and reports results
 * through output-window groups, error dialogs and a final information message. Compile,
 * CompileDependants and CompileReferences all enter CompileObjectList. CompileObjectList calls
 * DoCompileAction, which passes each object in turn to ProcessCompileAction. ProcessCompileAction
 * runs the abstract per-object work under a wait cursor and turns handled failures into a
 * Yes/No/Retry/Ignore dialog. An Ignore answer sets a flag that DoCompileAction passes by
 * reference, so it affects every later object in the same list. Subclasses supply the actual
 * compilation, the dependant and reference handling, and the NeedCompile and version checks.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
    public abstract class DbObjectCompiler : IDbObjectCompiler
    {
        #region Events

        /// <summary>
        /// Raised only through OnBeforeExecute, which is protected, so it fires only when this
        /// class or a subclass calls that method.
        /// </summary>
        public event EventHandler<DbObjectCompilerBeforeExecuteEventArgs> BeforeExecute;

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the errors-or-warnings dialog for a compilation exception. ErrorType Error or
        /// Severe selects the errors text and icon, and any other category gets the warnings text.
        /// Answering Yes opens the object's text in the editor registered by its connection
        /// factory. The answer is returned so ProcessCompileAction can decide whether to retry,
        /// stop or ignore.
        /// </summary>
        private DialogResult CompileErrorsFoundDlg(DbObjectCompilationExceptionBase e)
        {
            IDbObject dbObject = e.DbObject;
            bool error = (e.ErrorType == ErrorCategory.Error) || (e.ErrorType == ErrorCategory.Severe);
            string message = GetCompileMessage(dbObject, error ? CompilerMessageType.CompileErrors : CompilerMessageType.CompileWarnings);
            MessageIcon icon = error ? MessageIcon.Error : MessageIcon.Warning;
            DialogResult result = ShowDialog(message, icon);
            if (result == DialogResult.Yes)
            {
                Guid editorId = dbObject.ConnectionSupport.Factory.ObjectEditorFactoryId;
                ServiceManager.UIShell.OpenEditor(DocumentUtils.GenerateObjectMoniker(dbObject), "Text", editorId, null, null, null, true);
            }
            return result;
        }

        /// <summary>
        /// Formats messageMask with the object's full name as {0} and the exception message,
        /// stripped of leading whitespace, as {1}. It then shows the same four-button dialog.
        /// </summary>
        private DialogResult AskErrorSavingMessage(Exception e, string messageMask, IDbObject dbObject)
        {
            string message = string.Format(CultureInfo.CurrentCulture, messageMask, dbObject.FullName, e.Message.TrimStart());
            return ShowDialog(message, MessageIcon.Error);
        }

        /// <summary>
        /// Maps the button index from the shared message box to a DialogResult: 0 is Yes, 1 is No
        /// and 2 is Retry. Any other value, including 3 for the ignore-all button, becomes Ignore.
        /// Index 0 is passed as the default button and 1 as the cancel button.
        /// </summary>
        private DialogResult ShowDialog(string message, MessageIcon icon)
        {
            int dlgRes = ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, message, ServiceManager.Messages.DefaultCaption,
                new[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreAllErrors }, 0, 1, icon);
            if (dlgRes == 0)
                return DialogResult.Yes;
            if (dlgRes == 1)
                return DialogResult.No;
            if (dlgRes == 2)
                return DialogResult.Retry;

            return DialogResult.Ignore;
        }

        /// <summary>
        /// Compiles one object and, when settings request output, wraps the work in an
        /// output-window group. The group opens before CompileObjectInternal and closes in finally,
        /// so it closes whether compilation succeeds or throws. The closing text reports failure
        /// only when the catch block ran.
        /// </summary>
        private void CompileObject(IDbObject dbObject, CompilerSettings settings)
        {
            bool isError = false;
            try
            {
                if (settings.WriteOutput())
                {
                    string str = string.Format(DebuggerSR.CompilationStarted,
                        SytaTorUtils.GetStringResourceByType(dbObject.ObjectType, false), dbObject.Name);
                    ServiceManager.Output.StartGroup("General", str, false);
                }

                CompileObjectInternal(dbObject, settings);

                // The success line mentions debug mode when settings carry the debug flag. It is
                // built only after CompileObjectInternal returned without throwing.
                string compilationMessage = GetCompileMessage(dbObject, settings.IsDebug() ? CompilerMessageType.CompileDebugSuccessful : CompilerMessageType.CompileSuccessful);
                if (settings.WriteOutput())
                    ServiceManager.Output.OutputString("General", compilationMessage, false);
            }
            catch
            {
                isError = true;
                // Rethrowing leaves the exception to ProcessCompileAction's handlers; the flag
                // only changes the group's closing text.
                throw;
            }
            finally
            {
                if (settings.WriteOutput())
                {
                    ServiceManager.Output.EndGroup("General", isError ? DebuggerSR.CompilationFailed : DebuggerSR.CompilationDone, false);
                }
            }
        }

        #endregion

        #region Protected methods

        protected abstract void CompileObjectInternal(IDbObject dbObject, CompilerSettings settings);

        /// <summary>
        /// CompileObjectInternal reports failure by throwing. The dependants and references hooks
        /// return a count, which DoCompileAction sums; a negative return is counted as a failure,
        /// the same as an exception.
        /// </summary>
        protected abstract int CompileObjectDependants(IDbObject dbObject, CompilerSettings settings);

        protected abstract int CompileObjectReferences(IDbObject dbObject, CompilerSettings settings);

        /// <summary>
        /// Overridable type label used in the finished messages. It calls the one-argument
        /// GetStringResourceByType, whereas GetCompileMessage passes false.
        /// </summary>
        protected virtual string GetObjectType(IDbObject dbObject)
        {
            return SytaTorUtils.GetStringResourceByType(dbObject.ObjectType);
        }

        /// <summary>
        /// Compiles the whole list and, when messages are enabled, picks one summary text.
        /// Dependant and reference runs report either that nothing was found, that a single object
        /// finished, or that several finished, marked with errors when any failed. Plain compile
        /// runs report single-object or multi-object success, or a multi-object finish with errors.
        /// A single object that failed matches no branch and gets no summary. An exception escaping
        /// DoCompileAction also skips the summary.
        /// </summary>
        protected virtual void CompileObjectList(IList<IDbObject> dbObjects, CompilerSettings settings, CompileType compileType)
        {
            // Null or empty input returns without touching the dialog or output services.
            if (dbObjects == null || dbObjects.Count == 0)
                return;

            // Compiling        
            int succeededCount;
            int objectCount = DoCompileAction(dbObjects, settings, compileType, out succeededCount);
            // Success is counted per input object, not per compiled dependant. For example, with
            // three objects where one fails, succeededCount is 2 and withoutErrors is false.
            bool withoutErrors = (succeededCount == dbObjects.Count);

            // Showing message
            if (settings.ShowMessages())
            {
                string messageText = null;
                if (compileType == CompileType.CompileDependants ||
                    compileType == CompileType.CompileReferences)
                {
                    // Zero compiled items with no failures means there was nothing to compile, for
                    // example when CompileObjectDependants returned 0 for every object.
                    if ((objectCount == 0) && withoutErrors)
                    {
                        if (dbObjects.Count == 1)
                        {
                            messageText = (compileType == CompileType.CompileDependants) ?
                                DebuggerSR.NoObjectDependantsToCompile : DebuggerSR.NoObjectReferencesToCompile;
                            // currently no object dependants or references are found for the object '{0}'

                            messageText = string.Format(messageText,
                                dbObjects[0].FullName);
                        }
                        else
                        {
                            messageText = (compileType == CompileType.CompileDependants) ?
                                DebuggerSR.NoDependantsToCompile : DebuggerSR.NoReferencesToCompile;
                            // currently no object dependants or references are found  
                        }
                    }
                    else if ((dbObjects.Count == 1) && withoutErrors)
                    {
                        messageText = (compileType == CompileType.CompileDependants) ?
                            DebuggerSR.DbObject_CompileDependentsFinished : DebuggerSR.DbObject_CompileReferencesFinished;
                        // Compilation dependants of {0} '{1}' has been finished 
                        // Compilation references of {0} '{1}' has been finished

                        IDbObject dbObject = dbObjects[0];
                        // Lowercased so the type reads naturally in the middle of the sentence; a
                        // period is appended after formatting.
                        string objectType = GetObjectType(dbObject).ToLower();
                        messageText = string.Format(messageText, objectType, dbObject.FullName) + ".";
                    }
                    else if (dbObjects.Count > 1)
                    {
                        messageText = (compileType == CompileType.CompileDependants) ?
                            DebuggerSR.DbObjects_CompileDependentsFinished : DebuggerSR.DbObjects_CompileReferencesFinished;
                        // Compilation dependants for selected database objects has been finished
                        // Compilation references for selected database objects has been finished

                        if (!withoutErrors)
                            messageText = String.Format("{0} {1}", messageText, DebuggerSR.WithErrors);
                        // Appended after the optional with-errors suffix, so the period ends the
                        // whole sentence.
                        messageText += ".";
                    }
                }
                else
                {
                    if (withoutErrors)
                    {
                        if (dbObjects.Count == 1)
                        {
                            CompilerMessageType messageType = settings.IsDebug()?
                                CompilerMessageType.CompileDebugSuccessful: CompilerMessageType.CompileSuccessful;
                            // '{0} {1}' has been compiled successfully
                            // '{0} {1}' has been compiled in Debug mode successfully

                            messageText = GetCompileMessage(dbObjects[0], messageType);
                        }
                        else
                        {
                            messageText = settings.IsDebug() ?
                                DebuggerSR.SelectedObjects_CompileDebugSuccessful : DebuggerSR.SelectedObjects_CompileSuccessful;
                            // Selected database objects have been compiled successfully
                            // Selected database objects have been compiled in Debug mode successfully
                        }
                    }
                    else if (dbObjects.Count > 1)
                    {
                        messageText = string.Format("{0} {1}.", DebuggerSR.CompilationFinished, DebuggerSR.WithErrors);
                        // Process of selected database objects compilation has been finished with errors.
                    }
                }

                // Null means no branch applied, such as a single failed object, so no information
                // box appears.
                if (messageText != null)
                {
                    IWin32Window owner = ServiceManager.Windows.DialogOwner;
                    ServiceManager.Messages.ShowInformation(owner, messageText);
                }
            }
        }

        /// <summary>
        /// Processes every object in order and returns the sum of the non-negative per-object
        /// results. A negative result marks a failed object and is left out of both counts. For
        /// example, results 2, -1 and 0 give succeededCount 2 and a return value of 2.
        /// </summary>
        protected int DoCompileAction(IList<IDbObject> dbObjects, CompilerSettings settings, CompileType compileType, out int succeededCount)
        {
            // Shared across the loop through ref, so an Ignore chosen for one object stops dialogs
            // for every object after it.
            bool ignoreFurtherExceptions = false; // if true, we won't wait for users to confirm actions
            int objectCount = 0;
            succeededCount = 0;
            for (int i = 0; i < dbObjects.Count; i++)
            {
                IDbObject dbObject = dbObjects[i];

                int result = ProcessCompileAction(dbObject, settings, compileType, ref ignoreFurtherExceptions);
                if (result >= 0)
                {
                    succeededCount++;
                    objectCount += result;
                }
            }
            return objectCount;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnBeforeExecute(DbObjectCompilerBeforeExecuteEventArgs args)
        {
            if (BeforeExecute != null)
                BeforeExecute(this, args);
        }

        #endregion

        /// <summary>
        /// Runs one compile action with retry support and returns its count, or -1 when no attempt
        /// returned normally. CompileObject counts as 1, while dependant and reference runs return
        /// whatever the subclass reports. Exceptions that no dialog handles are rethrown to the
        /// caller. Once ignoreFurtherExceptions is true, the catch blocks do nothing, so a later
        /// exception is absorbed without a dialog and the object counts as failed.
        /// </summary>
        private int ProcessCompileAction(IDbObject dbObject, CompilerSettings settings, CompileType compileType, ref bool ignoreFurtherExceptions)
        {
            // Wait (hourglass) cursor should be showed
            ServiceManager.Wait.Start();
            // -1 remains the result whenever no compile call returns normally, and DoCompileAction
            // treats that as a failure.
            int result = -1;
            try
            {
                DialogResult dlgRes = DialogResult.Retry;
                // Only a Retry answer repeats the attempt. Success sets None, and a Yes, No,
                // Ignore or Abort from a handler also ends the loop.
                while (dlgRes == DialogResult.Retry)
                {
                    try
                    {
                        if (compileType == CompileType.CompileObject)
                        {
                            CompileObject(dbObject, settings);
                            result = 1;
                        }
                        else if (compileType == CompileType.CompileDependants)
                        {
                            result = CompileObjectDependants(dbObject, settings);
                        }
                        else if (compileType == CompileType.CompileReferences)
                        {
                            result = CompileObjectReferences(dbObject, settings);
                        }
                        dlgRes = DialogResult.None;
                    }
                    catch (CodeCompilationException e)
                    {
                        // В случае если была нажата кнопка "Ignore" в диалоге ошибок не выполняем дополнительный код
                        if (!ignoreFurtherExceptions)
                        {
                            // With forceCompile set, the exception goes to the shell's handler and
                            // the loop ends with Abort instead of propagating. The object then
                            // counts as failed and the list continues.
                            if ((settings & CompilerSettings.forceCompile) == CompilerSettings.forceCompile)
                            {
                                ServiceManager.HandleException(this, e);
                                dlgRes = DialogResult.Abort;
                            }
                            else
                                throw;
                        }
                    }
                    catch (DbObjectCompilationExceptionBase e)
                    {
                        // В случае если была нажата кнопка "Ignore" в диалоге ошибок не выполняем дополнительный код
                        if (!ignoreFurtherExceptions)
                        {
                            // Info-level exceptions, and any exception when messages are off, are
                            // rethrown rather than shown.
                            if (settings.ShowMessages() && e.ErrorType != ErrorCategory.Info)
                            {
                                dlgRes = CompileErrorsFoundDlg(e);
                            }
                            else
                                throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // В случае если была нажата кнопка "Ignore" в диалоге ошибок не выполняем дополнительный код
                        if (!ignoreFurtherExceptions)
                        {
                            // Only database exceptions and message exceptions get the generic
                            // failure dialog; any other exception type propagates.
                            if (settings.ShowMessages() && ((e is DbException) || (e is MessageException)))
                            {
                                // operation failed dialog
                                dlgRes = AskErrorSavingMessage(e, DebuggerSR.Compile_Failed, dbObject);
                            }
                            else
                                throw;
                        }
                    }
                    finally
                    {
                        // В случае если была нажата кнопка "Ignore", 
                        // то при следующих случаях исключения мы не будем высвечивать диалог с ошибкой, а просто перепросим их дальше по стеку.
                        if (ignoreFurtherExceptions)
                        {
                            dlgRes = DialogResult.None; // в данной ситуации Retry тоже не подходит, так как будет бесконечный цикл
                        }
                    }
                }

                // В случае если была нажата кнопка "Ignore", то при следующих случаях исключения мы не будем высвечивать диалог с ошибкой,
                // а просто перепросим их дальше по стеку.
                if (dlgRes == DialogResult.Ignore)
                    ignoreFurtherExceptions = true;
            }
            finally
            {
                // Stop is in the outer finally, so the wait cursor started above is ended even
                // when an exception propagates.
                ServiceManager.Wait.Stop();
            }

            return result;
        }

        #region IDbObjectCompiler Members

        public abstract bool NeedCompile(IDbObject dbObject, bool forDebug);

        public abstract int GetCompilerVersion(IDbObject dbObject);

        /// <summary>
        /// The three public entry points differ only in the CompileType they pass to
        /// CompileObjectList.
        /// </summary>
        public void Compile(IList<IDbObject> dbObjects, CompilerSettings settings)
        {
            CompileObjectList(dbObjects, settings, CompileType.CompileObject);
        }

        public void CompileDependants(IList<IDbObject> dbObjects, CompilerSettings settings)
        {
            CompileObjectList(dbObjects, settings, CompileType.CompileDependants);
        }

        public void CompileReferences(IList<IDbObject> dbObjects, CompilerSettings settings)
        {
            CompileObjectList(dbObjects, settings, CompileType.CompileReferences);
        }

        /// <summary>
        /// Builds the per-object status text, with {0} as the object's type string and {1} as its
        /// full name. Any message type other than errors, warnings or debug-successful falls back
        /// to the plain success mask.
        /// </summary>
        public string GetCompileMessage(IDbObject dbObject, CompilerMessageType type)
        {
            string messageMask;
            if (type == CompilerMessageType.CompileErrors)
                messageMask = DebuggerSR.DbObject_CompileErrors;
            // '{0} {1}' compiled with errors

            else if (type == CompilerMessageType.CompileWarnings)
                messageMask = DebuggerSR.DbObject_CompileWarnings;
            // '{0} {1}' compiled with warnings

            else if (type == CompilerMessageType.CompileDebugSuccessful)
                messageMask = DebuggerSR.DbObject_CompileDebugSuccessful;
            // '{0} {1}' has been compiled in Debug mode successfully

            else // (type == CompilerMessageType.CompileSuccessful)
                messageMask = DebuggerSR.DbObject_CompileSuccessful;
                // '{0} {1}' has been compiled without errors and warnings

            string objectType = SytaTorUtils.GetStringResourceByType(dbObject.ObjectType, false);
            return String.Format(messageMask, objectType, dbObject.FullName);
        }

        #endregion
    }
}
