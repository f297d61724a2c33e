using System;
using DevExpress.XtraEditors;
using Devart.Shell;

namespace Devart.SytaTor.Controls
{
  public partial class ConnectionComboBox : ComboBoxEdit
  {
    /// <summary>Raised with true when the connection manager opens from the box and with false when it closes.</summary>
    public event EventHandler<EventArgs<bool>> ManagerShow;
  }
}
