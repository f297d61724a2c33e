using System;

namespace Devart.SytaTor
{
  /// <summary>A script builder's statement is ready (parts 006, 008): the handler may change its text or ignore it.</summary>
  public partial class StatementReadyEventArgs : EventArgs
  {
    public StatementReadyEventArgs(string statementText)
    {
      StatementText = statementText;
    }

    public string StatementText { get; set; }

    public bool Ignore { get; set; }
  }
}
