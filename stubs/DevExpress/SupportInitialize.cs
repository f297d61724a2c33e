// Stand-in for DevExpress WinForms (not served): grid views take the designer's BeginInit/EndInit
// (ISupportInitialize), which change nothing here, written from the project's callers.
using System.ComponentModel;

namespace DevExpress.XtraGrid.Views.Base
{
  public abstract partial class BaseView : ISupportInitialize
  {
    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit()
    {
    }
  }
}
