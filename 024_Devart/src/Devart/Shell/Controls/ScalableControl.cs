/*
 * Base container that scales with the UI font. The constructor sets font-based autoscaling against
 * a 6x13 baseline, and ScaleControls controls, through ScaleChildren, whether child controls are
 * rescaled too. When its window handle is created outside a designer, it passes itself to
 * EditorsUtils.FixPopupMenuImages.
 */
namespace Devart.Shell.Controls
{
	using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using DevExpress.XtraEditors;
  using Devart.Common;
  using Devart.Shell;

  public class ScalableControl : CustomContainer, IScalableControl {
    private bool scale = true;

    #region Properties
    /// <summary>
    /// Determinates that current code is executing at design mode.
    /// </summary>
    public bool IsDesignerHosted {
      get {
        // Checks the licensing mode first, then walks up the parent chain looking for any sited
        // control in design mode, so a control nested inside a form open in a designer also
        // counts.
        if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
          return true;

        Control c = this;
        while (c != null) {
          if ((c.Site != null) && c.Site.DesignMode)
            return true;
          c = c.Parent;
        }
        return false;

      }
    }

    public bool ScaleControls {
      get {
        return scale;
      }
      set {
        scale = value;
      }
    }
    #endregion

    /// <summary>
    /// Does nothing. Need to support IScalableControl.
    /// </summary>
    public void PerformFontScaling() {
    }

    #region Methods
    /// <summary>
    /// Constructor.
    /// </summary>
    public ScalableControl() {
      AutoScaleDimensions = new SizeF(6, 13);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Font = VisualStyleConstants.FontUI;
    }
    #endregion

    #region OnHandleCreated
    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated (e);
      if (!IsDesignerHosted)
        EditorsUtils.FixPopupMenuImages(this);
    }
    #endregion

    protected override void Dispose( bool disposing ) {
      base.Dispose (disposing);
    }

    protected override bool ScaleChildren {
      get {
        return scale;
      }
    }

    protected virtual void AdjustControls() {
    }
  }
}
