using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Devart.Shell
{
	#region IWizard interface
	/// <summary>
	/// A multi-page wizard; PrepareToExecute must be called before CurrentPage is used.
	/// </summary>
	public interface IWizard : IDisposable, IPropertyProvider
	{
		string Caption { get; }
		string Name { get; }

		/// <summary>
		/// Текущая страница визарда. <c>null</c> До вызова <see cref="PrepareToExecute"/>.
		/// </summary>
		IWizardPage CurrentPage { get; }
		/// <summary>
		/// Result of the last run.
		/// </summary>
		WizardResult Result { get; }
    /// <summary>
    /// Steps that make up the wizard sequence.
    /// </summary>
    UISequenceSteps Steps { get; }

		/// <summary>
		/// Runs the wizard and returns how it ended.
		/// </summary>
		WizardResult Execute();
		void SetButtonsState(WizardButtons buttons, bool enabled);
		/// <summary>
		/// Returns a Task because leaving a page awaits BeforeLeavePageAsync, which may refuse the
		/// move.
		/// </summary>
		Task NextPage();
		void PrevPage();
		/// <summary>
		/// Sets up the first page; returns false when the wizard cannot start.
		/// </summary>
		bool PrepareToExecute();
		/// <summary>
		/// Stops the wizard.
		/// </summary>
		void Abort();

		/// <summary>
		/// Reports progress of the wizard's work.
		/// </summary>
		event EventHandler<WizardProgressEventArgs> Progress;
		/// <summary>
		/// Raised when a button is enabled or disabled.
		/// </summary>
		event EventHandler<WizardButtonsChangeEventArgs> ButtonsChange;
		/// <summary>
		/// Raised when the wizard window closes.
		/// </summary>
		event EventHandler Closed;
	}
	#endregion

	#region IWizardFactory interface
	/// <summary>
	/// Creates a wizard from a type name; the accepted names depend on the factory.
	/// </summary>
	public interface IWizardFactory
	{
		IWizard CreateWizard(string wizardType);
	}
  #endregion

	#region IWizardPage Interface
	/// <summary>
	/// One wizard page; Id tells pages apart.
	/// </summary>
	public interface IWizardPage
	{
		string Caption { get; }
		string Description { get; }
		string HelpKeyword { get; }
		string Id { get; }

		/// <summary>
		/// LoadState fills the page from saved data and SaveState writes it back.
		/// </summary>
		void LoadState();
		void SaveState();

		/// <summary>
		/// Выполняется перед выходом со страницы.
		/// </summary>
		/// <remarks>
		/// Этот метод используется для того, чтобы дать возможность прервать переход между страницами визарда в случае некорректных входных данных.
		/// Если этот метод завершается успешно, то визард переходит к
		/// следующей странице, или приступает к выполнению определенной задачи.
		/// Метод выполняется асинхронно. Во время выполнения метода, для н
		/// ескольких кнопок увистанавливается состояние Busy
		/// и кнопки задизейблеются. Если операция была отменена, то кнопка вернется в активное состояние.
		/// </remarks>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> по которой можно пронаблюдать, отменил ли пользователь действие текущего шага,
		/// а так же выполнить подписку на событие отмены.</param>
		Task BeforeLeavePageAsync(CancellationToken cancellationToken);
	}
	#endregion
}
