// Stand-in for DevExpress WinForms (not served): types and members that the data export and import wizards use, written
// from their callers.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
  public class CustomItemDisplayTextEventArgs : EventArgs
  {
    public CustomItemDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
    public object Value { get; }
    public string DisplayText { get; set; }
  }

  public delegate void CustomItemDisplayTextEventHandler(object sender, CustomItemDisplayTextEventArgs e);
}
