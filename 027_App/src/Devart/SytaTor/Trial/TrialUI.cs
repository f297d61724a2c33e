using System;
using System.Windows.Forms;

using Devart.Shell;
using App.Activation;
using ActivationContext = App.Activation.ActivationContext;
using EventAggregation;
using ShellServices;

namespace Devart.SytaTor.Trial
{
    /// <summary>
    /// Provides methods to set up a user interface for the product trial version.
    /// </summary>
	public static class TrialUI
	{
		private static string activateProductCommand = "ActivateProduct";
		private static string deactivateProductCommand = "DeactivateProduct";

		/// <summary>
		/// Sets up the product trial version user interface (adds the toolbar buttons and menu items to the help menu).
		/// </summary>
		/// <param name="menuPosition">Position of the activation commands in the help menu.</param>
		/// <param name="addBarControls">Allows adding toolbar and menu items.</param>
		public static void SetupUI(int menuPosition = 2010, bool addBarControls = true)
		{
			ICommandService cmdsvc = ServiceManager.Commands;
			ICommandBarService cmdBarSvc = ServiceLocator.GetCommandBarService();

            // Commands are registered even when addBarControls is false, so handlers can still be
            // bound and the commands run without menu items.
            cmdsvc.AddCommand(activateProductCommand, @"Standard", @"Help", SR.ActivateProductCommandText, SR.ActivateProductCommandText, -1, CommandBehaviour.RadioCheck);
            cmdsvc.AddCommand(deactivateProductCommand, @"Standard", @"Help", SR.DeactivateProductCommandText, SR.DeactivateProductCommandText, -1, CommandBehaviour.RadioCheck);
            if (addBarControls)
            {
                cmdBarSvc.AddBarControl(CommandBarControlType.Command, activateProductCommand, @"Standard", @"CRHelpMenu", menuPosition, null);
                cmdBarSvc.AddBarControl(CommandBarControlType.Command, deactivateProductCommand, @"Standard", @"CRHelpMenu", ++menuPosition, null);
            }
		}

        /// <summary>
        /// Registers command handlers that control the state of the toolbar buttons and menu items.
        /// </summary>
        /// <param name="commandTarget">A command target.</param>
		public static void RegisterCommandHandlers(ICommandTarget commandTarget)
		{
            commandTarget.RegisterCommandHandlers(activateProductCommand, @"Standard", ActivateHandler_Exec, ActivateHandler_Update);
            commandTarget.RegisterCommandHandlers(deactivateProductCommand, @"Standard", DeactivateHandler_Exec, DeactivateHandler_Update);
		}

		private static void ActivateHandler_Exec(ICommand cmd, ref CommandStatus status, object obj)
		{
            // The activation data carries the shell's current product info; showing the activation
            // UI is left to subscribers of the published event.
            ActivationContext wizardData = new ActivationContext();
            wizardData.SetProductInfo(ServiceLocator.GetShell().ProductInfo);
            ActivationContext wizardActivation = wizardData;

            EventAggregatorProvider.GetInstance().GetEvent<ae.ActivationContextEvent>().Publish(wizardActivation);
		}

		private static void ActivateHandler_Update(ICommand cmd, ref CommandStatus status, object obj)
		{
			// Activate and deactivate are shown and enabled based on separate license flags, so
			// the menu offers only the action that currently applies.
			cmd.Enabled = cmd.Visible = ProductLicense.CanActivate;
			status = CommandStatus.Default;
		}

		private static void DeactivateHandler_Exec(ICommand cmd, ref CommandStatus status, object obj)
		{
			// Only the product info is published; deactivation itself happens in the event's
			// subscribers.
			EventAggregatorProvider.GetInstance().GetEvent<cr.DeactivateProductEvent>().Publish(ServiceLocator.GetShell().ProductInfo);
		}

		private static void DeactivateHandler_Update(ICommand cmd, ref CommandStatus status, object obj)
		{
			cmd.Enabled = cmd.Visible = ProductLicense.CanDeactivate;
			status = CommandStatus.Default;
		}
	}
}
