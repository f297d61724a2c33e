/*
 * Plugs the execution history feature into the shell. Attach runs first: it registers the error
 * handler, builds the history service from a copy of the "ExecutionHistoryOptions" group, passes
 * it the shell's event aggregator, subscribes to option and unload events, and binds the
 * ExecutionHistory command to its handler. Later option edits are forwarded to the service on a
 * background task. When the shell unloads, the module stops listening for option changes and
 * disposes the service. Command routing is delegated to a CommandTargetHelper that holds the
 * registered handlers.
 */
using System;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using ExecutionHistory;

namespace Devart.SytaTor.ExecutionHistory
{
    /// <summary>
    /// The COM Guid and the Module id are the same value; ModuleDependency names another module by
    /// id that this one relies on.
    /// </summary>
    [System.Runtime.InteropServices.Guid("946036D4-9C89-404D-86B7-16C01486BF97")]
    [Module("946036D4-9C89-404D-86B7-16C01486BF97", false, Feature = "ExecutionHistory")]
    [ModuleDependency("C45F8674-34DE-456F-AF53-790ACC602C68")]
    internal class ExecutionHistoryModule : IModule, ICommandTarget
    {
        /// <summary>
        /// Holds the handlers registered through RegisterCommandHandlers; UpdateCommand and
        /// InvokeCommand look commands up here.
        /// </summary>
        private CommandTargetHelper commandTargetHelper = new CommandTargetHelper();
        private IExecutionHistoryService service;

        /// <summary>
        /// A single instance is added in Attach and removed in Detach, so both calls must use this
        /// same field.
        /// </summary>
        private ExecutionHistoryErrorHandler exceptionHandler =
            new ExecutionHistoryErrorHandler();

        #region IModule Members

        public void Attach()
        {
            ServiceManager.GetService<IErrorReportService>()?.AddErrorHandler(exceptionHandler);

            // The options are cloned before they are handed to the service.
            var options = ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions").Clone();
            // The cloned options go in as a constructor argument, so the service starts with the
            // current settings.
            service = IocContainerExtentions.Resolve<IExecutionHistoryService>(ServiceManager.Container, new object[] { options });
            // Must run after the service is resolved, since it is called on the new instance.
            service.SetEventAggregator(ServiceManager.Events);

            // Both subscriptions are set up here; Shell_Unload removes the OptionsChanged one.
            ServiceManager.Options.OptionsChanged += Options_OptionsChanged;
            ServiceManager.Shell.Unload += Shell_Unload;

            // Only an invoke handler is registered; passing null for update leaves the status
            // decision to CommandTargetHelper.
            RegisterCommandHandlers("ExecutionHistory", "ExecutionHistory", ExecutionHistory_Invoke, null);
        }

        /// <summary>
        /// Removes only the error handler; the event subscriptions and the service are released in
        /// Shell_Unload.
        /// </summary>
        public void Detach()
        {
            ServiceManager.TryGetService<IErrorReportService>()?.RemoveErrorHandler(exceptionHandler);
        }

        public void Setup()
        {
        }

        public void InitializeCommands()
        {
            // The group must be registered before the commands below are added to it.
            ServiceManager.Commands.RegisterCommandGroup("ExecutionHistory", CommonModules.ExecutionHistoryGuid);
            ServiceManager.Commands.AddCommand("ExecutionHistory", "ExecutionHistory", "Window",
                ExecutionHistorySR.ExecutionHistoryCmdText, ExecutionHistorySR.ExecutionHistoryCmdToolTip, 1102, CommandBehaviour.None);
            // Added with CommandBehaviour.Hidden, and its tooltip text doubles as its caption.
            ServiceManager.Commands.AddCommand("OpenExecutedQuery", "ExecutionHistory", "Window",
                ExecutionHistoryRes.ExecutionHistoryView_btEdit_ToolTip, ExecutionHistoryRes.ExecutionHistoryView_btEdit_ToolTip, 801, CommandBehaviour.Hidden);
        }

        #endregion

        #region ICommandTarget Members

        public string ShortcutContext
        {
            get { return "ExecutionHistory"; }
        }

        /// <summary>
        /// Forwards to the helper, which is where UpdateCommand and InvokeCommand find the
        /// handlers.
        /// </summary>
        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
        {
            commandTargetHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
        }

        public CommandStatus UpdateCommand(ICommand command, object instance)
        {
            return commandTargetHelper.UpdateCommand(command, instance);
        }

        public CommandStatus InvokeCommand(ICommand command, object instance)
        {
            return commandTargetHelper.InvokeCommand(command, instance);
        }

        #endregion

        #region Commands

        private void ExecutionHistory_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            // Does nothing when no execution history tool window exists.
            ServiceManager.Windows.FindToolWindow(ToolWindows.ExecutionHistory)?.Activate();
        }

        private void OpenExecutedQuery_Update(ICommand command, ref CommandStatus status, object instance)
        {
            var window = ServiceManager.Windows.FindToolWindow(ToolWindows.ExecutionHistory);
            command.Visible = window != null && ServiceManager.Windows.ActiveWindow == window;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Callback method for OptionsChanged event. Passes the changed options to the service.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        void Options_OptionsChanged(object sender, OptionsChangedEventArgs e)
        {
            // OptionsChanged fires for every option group, so changes to other groups are ignored.
            if (e.OptionGroupId != "ExecutionHistoryOptions")
                return;

            // Cloned on the calling thread, and the clone is what the background task passes to
            // the service.
            var options = ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions").Clone();

            // Built unstarted so that the fault continuation can be attached before the task runs.
            var task = new Task(() =>
            {
                service.SetOptions((IExecutionHistoryOptions)options);
            });

            // Runs only when SetOptions throws, and passes the failed task and this module to
            // TaskUtils.HandleException.
            task.ContinueWith(t => TaskUtils.HandleException(t, this), TaskContinuationOptions.OnlyOnFaulted);

            task.Start();
        }

        private void Shell_Unload(object sender, EventArgs args)
        {
            ServiceManager.Options.OptionsChanged -= Options_OptionsChanged;
            // The null-conditional skips disposal when Attach never created a service.
            service?.Dispose();
        }

        #endregion
    }
}
