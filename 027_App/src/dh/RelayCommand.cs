using System;
using System.Windows.Input;

namespace dh
{
  /// <summary>
  /// Command that runs the action it was given.
  /// </summary>
  internal class RelayCommand : ICommand
  {
    private readonly Action execute;

    public RelayCommand(Action execute)
    {
      this.execute = execute;
    }

    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => execute();
  }

  /// <summary>
  /// Command that runs the action it was given with the command's argument.
  /// </summary>
  internal class RelayCommand<T> : ICommand
  {
    private readonly Action<T> execute;

    public RelayCommand(Action<T> execute)
    {
      this.execute = execute;
    }

    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => execute((T)parameter);
  }
}
