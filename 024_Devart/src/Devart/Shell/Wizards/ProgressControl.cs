/*
 * Shows wizard progress in one of three layouts: one labelled bar, a main bar plus a sub bar, or a
 * spinning circle with a caption. The ProgressType setter switches layouts by hiding the old
 * mode's controls before showing the new mode's. ShowProgress then writes each
 * WizardProgressEventArgs into the controls that mode uses.
 */
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Wizards
{
  public partial class ProgressControl : Controls.ScalableControl
  {
    #region Construction

    public ProgressControl()
    {
      InitializeComponent();
      // Spoke count and radii go through WinUtils.Scale rather than taking fixed designer values.
      loadingCircle.NumberSpoke = WinUtils.Scale(13);
      loadingCircle.InnerCircleRadius = WinUtils.Scale(8);
      loadingCircle.OuterCircleRadius = WinUtils.Scale(14);
    }

    #endregion

    #region Methods

    public void ShowProgress(WizardProgressEventArgs e)
    {
      // In Circle mode only MainMessage is shown; both positions and SubMessage are ignored.
      if (ProgressType == ProgressType.Circle)
      {
        lbCircleText.Text = e.MainMessage;
      }
      else
      {
        lbOperations.Text = e.MainMessage;
        pbMainProgress.Position = e.MainPosition;
        // Refresh and Update repaint straight away rather than waiting for the message loop.
        lbOperations.Refresh();
        pbMainProgress.Update();
        if (ProgressType == ProgressType.DoubleBar)
        {
          lbCurrentOperation.Text = e.SubMessage;
          pbSubProgress.Position = e.SubPosition;
          pbSubProgress.Update();
        }
      }
    }
    #endregion

    #region Properties
    public ProgressType ProgressType
    {
      get
      {
        return progressType;
      }
      set
      {
        // Runs only on a change, so the designer's starting visibility (bars shown, sub bar and
        // circle hidden) must match the Bar default of progressType.
        if (progressType != value)
        {
          if (progressType == ProgressType.Bar || progressType == ProgressType.DoubleBar)
          {
            lbCurrentOperation.Visible = false;
            pbSubProgress.Visible = false;
            lbOperations.Visible = false;
            pbMainProgress.Visible = false;
          }
          else
          {
            loadingCircle.Visible = false;
            loadingCircle.Active = false;
            lbCircleText.Visible = false;
          }

          progressType = value;

          if (progressType == ProgressType.Bar || progressType == ProgressType.DoubleBar)
          {
            lbOperations.Visible = true;
            pbMainProgress.Visible = true;
            if (progressType == ProgressType.DoubleBar)
            {
              lbCurrentOperation.Visible = true;
              pbSubProgress.Visible = true;
            }
          }
          else
          {
            loadingCircle.Visible = true;
            loadingCircle.Active = true;
            lbCircleText.Visible = true;
          }
        }
      }
    }

    private ProgressType progressType = ProgressType.Bar;
    #endregion
  }
}
