/*
 * Turns document restoring on by setting RestoreOpenDocuments to true inside an edit of the
 * RestoreDocuments options group. The command is always executable.
 */
using System;
using System.Windows.Input;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class EnableCommand : System.Windows.Input.ICommand
	{
		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			ServiceManager.Options.StartEditGroup("RestoreDocuments").SetValue("RestoreOpenDocuments", true);
			ServiceManager.Options.FinishEditGroup("RestoreDocuments", true);
		}
	}
}
