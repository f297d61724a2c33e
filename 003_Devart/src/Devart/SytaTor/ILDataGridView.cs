using System;
using System.ComponentModel;

namespace Devart.SytaTor
{
  /// <summary>A view of the data grid (table or card view): copies with headers, asks before the focus moves.</summary>
  public interface ILDataGridView
  {
    event EventHandler<CancelEventArgs> BeforeNavigation;

    void CopyWithHeader();
  }
}
