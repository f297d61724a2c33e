using System;

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>
  /// The add-in's side of the package: the package (SqlVsPackage) starts it, hands it the host's commands through its
  /// command target (LocalizableServiceProvider) and asks it before the host closes.
  /// </summary>
  public interface IIntegrationModule
  {
    /// <summary>Runs once the host's shell is initialized.</summary>
    void FinishStartup();

    bool IsSupportedCommand(IVsCommand command);

    void InvokeCommand(IVsCommand command);

    void UpdateCommand(IVsCommand command, ref IntegrationCommandStatus status, ref string commandText);

    void QueryClose(out bool canClose);

    void BeginClose();

    void Close();
  }

  /// <summary>A command of the host: its command set and its id in that set.</summary>
  public interface IVsCommand
  {
    Guid Group { get; }

    uint Id { get; }
  }

  /// <summary>The state of a command, as the host's command target reports it.</summary>
  [Flags]
  public enum IntegrationCommandStatus
  {
    None = 0,
    Visible = 1,
    Enabled = 2,
    Checked = 4,
    Defaulted = 8,
    Invisible = 16
  }
}
