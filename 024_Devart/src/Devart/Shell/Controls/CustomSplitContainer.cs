/*
 * A split container that can keep its splitter at a fixed fraction of the control's width or
 * height while the control is resized.
 */
using System;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
  public class CustomSplitContainer : SplitContainerControl
  {
    bool skipCalcSplitRatio;

    public float SplitRatio
    {
      get { return _splitRatio; }
      set { _splitRatio = value; }
    }

    protected override void OnSplitterPositionChanged()
    {
      // Any splitter move that OnSizeChanged did not cause, such as a user drag, sets the ratio to
      // 0. That switches off proportional resizing until SplitRatio is set again.
      if (!skipCalcSplitRatio)
        SplitRatio = 0;
      base.OnSplitterPositionChanged();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (SplitRatio == 0)
        return;

      // The flag keeps the position change made below from clearing the ratio. The finally block
      // resets the flag even if the assignment throws.
      skipCalcSplitRatio = true;
      try
      {
        // For example, a ratio of 0.25 on a horizontal control 801 pixels wide gives
        // Round(200.25), so the splitter goes to 200.
        SplitterPosition = (int) Math.Round(this.Horizontal ? ClientSize.Width * SplitRatio : ClientSize.Height * SplitRatio);
      }
      finally
      {
        skipCalcSplitRatio = false;
      }
    }

    private float _splitRatio;
  }
}
