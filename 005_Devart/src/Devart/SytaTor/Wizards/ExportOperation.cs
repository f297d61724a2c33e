/*
 * Wraps a parameterless export delegate in an AsyncOperation whose DoWork just invokes it, so the
 * export runs wherever the base class runs DoWork.
 */
using System.Windows.Forms;
using Devart.Shell.Common.AsyncOperation;
using AsyncOperation = Devart.Shell.Common.AsyncOperation.AsyncOperation;
using System.ComponentModel;

namespace Devart.SytaTor.Wizards
{
  class ExportOperation: AsyncOperation
  {
    private MethodInvoker export;
    public ExportOperation(MethodInvoker export)
      : base(null, true)
    {
      this.export = export;
    }

    protected override void DoWork()
    {
      export();
    }
  }
}
