// Stand-in for the host (SSMS): its error list, for runs and tests here. The errors are kept in a list and
// shown in a plain tool window (a ListView); choosing a row asks the error's provider to go to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;

namespace Ssms
{
  /// <summary>
  /// The host's error list: the program adds and removes errors by provider or moniker and shows
  /// the list's window.
  /// </summary>
  public sealed class ErrorListService : IErrorListService
  {
    private static readonly Guid ErrorListId = new Guid("D78612C7-9962-4B83-95D9-268046DAD23A");
    private readonly List<IError> errors = new List<IError>();
    private readonly object syncRoot = new object();
    private ListView listView;
    private ToolWindow window;

    public event EventHandler<ErrorListEventArgs> ErrorsAdded;
    public event EventHandler<ErrorListEventArgs> ErrorsChanged;
    public event EventHandler<ErrorListEventArgs> ErrorsRemoved;

    public IError this[int index] => errors[index];

    public int Count => errors.Count;

    public object SyncRoot => syncRoot;

    /// <summary>
    /// The list's tool window, made on first request.
    /// </summary>
    public IWindow Window
    {
      get
      {
        if (window == null || window.IsDisposed)
        {
          listView = new ListView { View = View.Details, FullRowSelect = true };
          listView.Columns.Add("Description", 400);
          listView.Columns.Add("File", 200);
          listView.Columns.Add("Line", 60);
          listView.ItemActivate += (sender, e) =>
          {
            if (listView.SelectedItems.Count > 0)
              SelectError((IError)listView.SelectedItems[0].Tag);
          };
          WindowService windows = (WindowService)ServiceManager.Windows;
          window = new ToolWindow(windows, ErrorListId, "Error List", listView);
          windows.Add(window);
          Refresh();
        }
        return window;
      }
    }

    public void Load()
    {
    }

    public void Unload()
    {
      window?.Dispose();
      window = null;
    }

    public void Add(IError error) => Add(new List<IError> { error });

    public void Add(IList<IError> errors)
    {
      lock (syncRoot)
        this.errors.AddRange(errors);
      Refresh();
      ErrorsAdded?.Invoke(this, new ErrorListEventArgs(errors));
    }

    public void Clear() => RemoveErrors(e => true);

    public void ForEach(Predicate<IError> action)
    {
      foreach (IError error in errors.ToArray())
        action(error);
    }

    public void RemoveError(IError error) => RemoveErrors(e => e == error);

    public void RemoveErrors(IErrorProvider errorProvider) => RemoveErrors(e => e.ErrorProvider == errorProvider);

    public void RemoveErrors(string moniker) => RemoveErrors(e => string.Equals(e.Moniker, moniker, StringComparison.OrdinalIgnoreCase));

    public void RemoveErrors(Predicate<IError> criteria)
    {
      List<IError> removed;
      lock (syncRoot)
      {
        removed = errors.Where(e => criteria(e)).ToList();
        errors.RemoveAll(criteria);
      }
      if (removed.Count == 0)
        return;
      foreach (IError error in removed)
        error.ErrorProvider?.OnRemoveError(error);
      Refresh();
      ErrorsRemoved?.Invoke(this, new ErrorListEventArgs(removed));
    }

    public void SortErrors(Comparison<IError> comparison)
    {
      lock (syncRoot)
        errors.Sort(comparison);
      Refresh();
      ErrorsChanged?.Invoke(this, new ErrorListEventArgs(errors.ToList()));
    }

    public void SelectError(IError error)
    {
      if (error.ErrorProvider != null && error.ErrorProvider.CanNavigate(error))
        error.ErrorProvider.NavigateToError(error);
    }

    private void Refresh()
    {
      if (listView == null || listView.IsDisposed)
        return;
      listView.Items.Clear();
      foreach (IError error in errors.ToArray())
        listView.Items.Add(new ListViewItem(new[] { error.Description, error.Moniker, (error.Line + 1).ToString() }) { Tag = error });
    }
  }
}
