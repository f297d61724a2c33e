using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Devart.SytaTor.SchemaTools.Internal;

namespace Devart.SytaTor.SchemaTools
{
  /// <summary>How Run Script on Multiple Targets runs: one document on the targets in turn, or a document each.</summary>
  public enum RunScriptMode
  {
    Series,
    Parallel,
    /// <summary>The presenter's name for Series: one document that runs on every target.</summary>
    MultiTargets = Series,
    /// <summary>The presenter's name for Parallel: a document (a job) per target.</summary>
    SingleJob = Parallel
  }

  /// <summary>The Run Script on Multiple Targets view (020 RunScriptOnMultipleTargetView).</summary>
  public interface IRunScriptView
  {
    IRunScriptViewPresenter Presenter { get; set; }

    bool IsWaiting { get; }

    void BeginWait();

    void EndWait();
  }

  /// <summary>The presenter of the view (021 RunScriptViewPresenter): it lists the targets and runs the script.</summary>
  public interface IRunScriptViewPresenter
  {
    IRunScriptView View { get; set; }

    IRunScriptViewModel ViewModel { get; set; }

    void OnViewReady();

    void OnRefresh();

    Task OnConnectionChanged();

    void OnExecute();
  }

  /// <summary>What the view shows and edits (021 RunScriptViewModel).</summary>
  public interface IRunScriptViewModel
  {
    IDataConnectionSupport SelectedConnection { get; set; }

    IEnumerable<IDataConnectionSupport> AvailableConnections { get; set; }

    RunScriptMode ExecutionMode { get; set; }

    string ScriptFileName { get; set; }

    string DocumentName { get; set; }

    string TargetName { get; set; }

    ObservableCollection<TargetItem> Targets { get; }
  }
}

namespace Devart.SytaTor.SchemaTools.Internal
{
  /// <summary>A database that the script can run on: the view's grid shows the check, (hidden) system flag and name.</summary>
  public class TargetItem
  {
    public bool Checked { get; set; }

    public bool IsSystem { get; set; }

    public string Name { get; set; }
  }
}
