/*
 * Runs the pre-debug checks as an asynchronous operation and records the outcome in IsSucceeded.
 * One optional step deploys the server-side debug engine, and the other compiles the target object
 * in debug mode. Run must be called first: it stores the debugger info and context, resets
 * IsSucceeded to true and starts the operation. DoWork then performs the steps in order and skips
 * compilation if the engine step failed. Prompts are shown through Target.Invoke, and OnFailed
 * also clears IsSucceeded.
 */
using Devart.SytaTor;
using Devart.Shell;
using System;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell.Common.AsyncOperation;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
    class DebugService : AsyncOperation
    {
        #region Fields

        private IDebuggerInfo debugInfo;
        private DebugContext context;

        #endregion

        public DebugService()
            : base(null, true)
        {
        }

        public bool IsSucceeded { get; private set; }

        public void Run(IDebuggerInfo debugInfo, IDebugContext context)
        {
            this.debugInfo = debugInfo;
            // A context that is not a DebugContext becomes null here, and DoWork then throws
            // InvalidOperationException.
            this.context = context as DebugContext;
            IsSucceeded = true;
            Start(false);
        }

        private int ShowMessage(string message, string[] buttons, int defaultButton, int cancelButton)
        {
            // Preset to the default button, so that value is returned if the invoked delegate
            // never assigns a result.
            int result = defaultButton;
            Target.Invoke(new MethodInvoker(() =>
                    result = ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, message,
                        ServiceManager.Messages.DefaultCaption, buttons, defaultButton, cancelButton,
                        MessageIcon.Question)), null);
            return result;
        }

        private bool DeployMessageDlg(string message, bool isDefault)
        {
            // True only when the Deploy button (index 0) is chosen. isDefault picks Deploy or
            // Cancel as the default, and Cancel is always the cancel button.
            return ShowMessage(message, new[] { GlossaryRes.DeployButton, GlossaryRes.CancelButton }, isDefault ? 0 : 1, 1) == 0;
        }

        private string RemoveMnemonic(string value)
        {
            // Strips ampersand mnemonic markers so the button captions read as plain words inside
            // the message text.
            return value.Replace("&", "");
        }

        #region Deploy engine

        /// <summary>
        /// Returns true when no deployment is needed, or when a confirmed deployment reports
        /// success. Declining a prompt leaves the result false, which fails the debug preparation.
        /// The upgrade prompt defaults to Cancel; the other two prompts default to Deploy.
        /// </summary>
        private bool DeployEngine()
        {
            IDebugEngineProvider debugEngineProvider = context.ConnectionSupport.Provider.GetContainer()
                .Resolve<IDebugEngineProvider>();
            DeployReason deployReason = debugEngineProvider.NeedDeployEngine(context.ConnectionSupport);

            var needDeploy = deployReason == DeployReason.None;
            bool showConfirmation = false;
            if (deployReason == DeployReason.NotFound)
            {
                // Engine not found. Deploy?
                showConfirmation = DeployMessageDlg(
                    DebuggerSR.DebugEngineNotFound, true);
            }
            else if (deployReason == DeployReason.ShouldUpgrade)
            {
                // Found newer engine. Set to default {Reinstall}. 
                // Reinstall {button} is default, please deploy the engine
                string message = string.Format(CultureInfo.CurrentCulture, DebuggerSR.NewerDebugEngineFound,
                    RemoveMnemonic(GlossaryRes.DeployButton), RemoveMnemonic(GlossaryRes.CancelButton));
                showConfirmation = DeployMessageDlg(message, false);
            }
            else if (deployReason == DeployReason.ShouldDowngrade)
            {
                // "Found older engine. Please update.");
                showConfirmation = DeployMessageDlg(DebuggerSR.OlderDebugEngineFound, true);
            }

            // Any non-None reason other than the three handled above leaves showConfirmation
            // false, so the result is false without a prompt.
            if (showConfirmation)
            {
                needDeploy = debugEngineProvider.DeployEngine(context.ConnectionSupport,
                    DeploySettings.ForceReinstall);
            }

            return needDeploy;
        }

        #endregion

        /// <summary>
        /// Describes the object, then offers a debug-mode compile only if the compiler reports that
        /// one is needed. Returns false only when the user declines. If compilation goes ahead, the
        /// method returns true, because Compile returns nothing to check.
        /// </summary>
        private bool CompileObject()
        {
            bool compileObject = true;
            context.DbObject.Describe(false, null);

            IDbObjectCompiler compiler = context.ConnectionSupport.Provider.GetContainer().Resolve<IDbObjectCompiler>();

            if (compiler.NeedCompile(context.DbObject, true))
            {
                String message = String.Format(CultureInfo.CurrentCulture, DebuggerSR.CompileBeforeDebugSuggestion, context.DbObject.FullName);
                compileObject = ShowMessage(message, new[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 0, 1) == 0;
                if (compileObject)
                    compiler.Compile(new System.Collections.Generic.List<IDbObject>() { context.DbObject },
                        CompilerSettings.isDebug | CompilerSettings.showMessages);
            }
            return compileObject;
        }

        protected override void DoWork()
        {
            if (debugInfo == null || context == null)
                throw new InvalidOperationException();

            if (debugInfo.CustomEngine)
                IsSucceeded = DeployEngine();

            // The compile step runs only if the engine step, when required, succeeded and the
            // context has a database object.
            if (IsSucceeded && debugInfo.CompileObject && context.DbObject != null)
                IsSucceeded = CompileObject();
        }

        protected override void OnFailed(AsyncExceptionEventArgs e)
        {
            // Cleared before the base handling, so an operation reported as failed reads as
            // unsuccessful.
            IsSucceeded = false;
            base.OnFailed(e);
        }
    }
}
