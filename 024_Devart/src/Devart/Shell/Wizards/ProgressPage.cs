/*
 * Wizard page that hosts a ProgressControl and feeds it from the wizard's Progress event. The
 * constructor subscribes and Dispose unsubscribes. LoadStateInternal takes the layout from the
 * wizard's "ProgressType" property when the wizard supports one.
 */
using System;
using System.Windows.Forms;
using Devart.Common;

namespace Devart.Shell.Wizards
{
  public partial class ProgressPage : WizardPage
  {
    #region Construction

    public ProgressPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      Localize();
      // The minimize button is shown only for a modal wizard.
      btMinimize.Visible = ((Wizard)wizard).IsModal;
      if (wizard != null)
      {
        Wizard.Progress += new EventHandler<WizardProgressEventArgs>(OnProgress);
      }
     
      // Read once here, so a later change to IsAsynchronous is not seen by OnProgress.
      isAsync = ((Wizard)Wizard).IsAsynchronous;
    }
    #endregion

    #region Properties
    public ProgressType ProgressType
    {
      get
      {
        return pbProgress.ProgressType;
      }
      set
      {
        pbProgress.ProgressType = value;
      }
    }
    #endregion

    #region Methods
    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      ProgressType progres = pbProgress.ProgressType;
      // Without the property, the layout already set is kept: Bar, from the designer.
      if (Wizard.IsPropertySupported("ProgressType"))
      {
        progres = (ProgressType)Wizard.GetProperty("ProgressType");
      }
      pbProgress.ProgressType = progres;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        // A new delegate with the same target and method still removes the earlier handler.
        Wizard.Progress -= new EventHandler<WizardProgressEventArgs>(OnProgress);
        pbProgress.Dispose();
      }
    }
    #endregion

    private void Localize()
    {
      this.btMinimize.Text = WizardFormRes.ProgressPage_btMinimize_Text;
    }

    private void OnProgress(object sender, WizardProgressEventArgs e)
    {
      pbProgress.ShowProgress(e);

      // When the wizard is not asynchronous, DoEvents pumps pending window messages so the page
      // can repaint and respond between reports.
      if (!isAsync)
      {
        Application.DoEvents();
      }
    }

    private bool isAsync;

    private void btMinimize_Click(object sender, EventArgs e)
    {
      Devart.Common.UnsafeNativeMethods.ShowWindow(ServiceManager.MainWindow.Handle, UnsafeNativeMethods.SW_MINIMIZE);
    }
  }
}
