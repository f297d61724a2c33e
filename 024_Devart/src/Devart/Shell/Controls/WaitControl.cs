using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DevExpress.Data.Filtering;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Common;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Represents a control that is displayed during long operations.
  /// </summary>
  public class WaitControl : XtraUserControl
  {
    private const int WM_PAINT = 0x000F;

    #region A c t i v e

    private bool active;

    #endregion

    #region D r a w B o r d e r

    private bool drawBorder = true;

    #endregion

    #region D r a w B o r d e r P e n

    private Pen drawBorderPen;

    #endregion

    #region S k i n B a c k C o l o r

    private SkinColors skinBackColor = SkinColors.TranslucentBackground;

    #endregion

    #region S k i n F o r e C o l o r

    private SkinColors skinForeColor = SkinColors.Caption;

    #endregion

    #region D e s i g n e r

    private IContainer components;
    private LoadingCircle loadingCircle;
    private TableLayoutPanel tlpLayout;
    private LabelControl lbDescription;
    private LabelControl lbWait;
    private LabelControl lbButtons;

    private void InitializeComponent()
    {
      this.lbButtons = new LabelControl();
      this.lbWait = new LabelControl();
      this.lbDescription = new LabelControl();
      this.tlpLayout = new TableLayoutPanel();
      this.loadingCircle = new LoadingCircle();
      this.tlpLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbButtons
      // 
      this.lbButtons.AllowHtmlString = true;
      this.lbButtons.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.lbButtons.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbButtons.Location = new Point(184, 55);
      this.lbButtons.Margin = new Padding(0, 8, 0, 0);
      this.lbButtons.Name = "lbButtons";
      this.lbButtons.Size = new Size(0, 13);
      this.lbButtons.TabIndex = 1;
      this.lbButtons.Visible = false;
      this.lbButtons.HyperlinkClick += new HyperlinkClickEventHandler(this.OnDescriptionLinkClick);
      // 
      // lbWait
      // 
      this.lbWait.Anchor = AnchorStyles.Left;
      this.lbWait.Appearance.Font = new Font("Tahoma", 14.25F);
      this.lbWait.Appearance.Options.UseFont = true;
      this.lbWait.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbWait.Location = new Point(34, 3);
      this.lbWait.Margin = new Padding(0);
      this.lbWait.Name = "lbWait";
      this.lbWait.Size = new Size(95, 23);
      this.lbWait.TabIndex = 0;
      this.lbWait.Text = "Please Wait";
      // 
      // lbDescription
      // 
      this.lbDescription.AllowHtmlString = true;
      this.lbDescription.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbDescription.Location = new Point(34, 34);
      this.lbDescription.Margin = new Padding(0, 4, 0, 0);
      this.lbDescription.Name = "lbDescription";
      this.lbDescription.Size = new Size(0, 13);
      this.lbDescription.TabIndex = 1;
      this.lbDescription.Visible = false;
      this.lbDescription.HyperlinkClick += new HyperlinkClickEventHandler(this.OnDescriptionLinkClick);
      // 
      // tlpLayout
      // 
      this.tlpLayout.AutoSize = true;
      this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tlpLayout.ColumnCount = 2;
      this.tlpLayout.ColumnStyles.Add(new ColumnStyle());
      this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tlpLayout.Controls.Add(this.loadingCircle, 0, 0);
      this.tlpLayout.Controls.Add(this.lbDescription, 1, 1);
      this.tlpLayout.Controls.Add(this.lbWait, 1, 0);
      this.tlpLayout.Controls.Add(this.lbButtons, 1, 2);
      this.tlpLayout.Location = new Point(8, 8);
      this.tlpLayout.Margin = new Padding(0);
      this.tlpLayout.Name = "tlpLayout";
      this.tlpLayout.RowCount = 3;
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.Size = new Size(129, 30);
      this.tlpLayout.TabIndex = 3;
      // 
      // loadingCircle
      // 
      this.loadingCircle.Active = true;
      this.loadingCircle.InnerCircleRadius = 8;
      this.loadingCircle.Location = new Point(0, 0);
      this.loadingCircle.Margin = new Padding(0, 0, 4, 0);
      this.loadingCircle.Name = "loadingCircle";
      this.loadingCircle.NumberSpoke = 24;
      this.loadingCircle.OuterCircleRadius = 9;
      this.loadingCircle.RotationSpeed = 60;
      this.loadingCircle.Size = new Size(30, 30);
      this.loadingCircle.SpokeThickness = 4;
      this.loadingCircle.StylePreset = LoadingCircle.StylePresets.IE7;
      this.loadingCircle.TabIndex = 2;
      // 
      // WaitControl
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tlpLayout);
      this.Cursor = Cursors.WaitCursor;
      this.Margin = new Padding(0);
      this.Name = "WaitControl";
      this.Padding = new Padding(8);
      this.Size = new Size(145, 46);
      this.tlpLayout.ResumeLayout(false);
      this.tlpLayout.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    #region C o n s t r u c t o r

    /// <summary>
    /// Initializes new instance of WaitControl.
    /// </summary>
    public WaitControl()
    {
      // Opaque is off so the background is painted, and Selectable is off so the overlay never
      // takes focus from the host.
      SetStyle(ControlStyles.Opaque | ControlStyles.Selectable, false);
      // Transparent back colors are allowed because the default skin back color is
      // TranslucentBackground. Double buffering avoids flicker while the spinner animates.
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);

      this.InitializeComponent();
      this.ApplyResources();
      // These run after InitializeComponent, which would otherwise overwrite them with the
      // designer values 8, 9 and 4.
      this.loadingCircle.InnerCircleRadius = WinUtils.Scale(this.loadingCircle.InnerCircleRadius);
      this.loadingCircle.OuterCircleRadius = WinUtils.Scale(this.loadingCircle.OuterCircleRadius);
      this.loadingCircle.SpokeThickness = WinUtils.Scale(this.loadingCircle.SpokeThickness);
      // The pen must exist before UpdateColorsFromStyle, or the skin frame color is skipped.
      this.drawBorderPen = new Pen(SystemColors.ControlDark);

      IVisualStyleService service = ServiceManager.VisualStyle;
      if (service != null)
      {
        this.UpdateColorsFromStyle(service);
        // Dispose removes this handler, so the service does not keep a reference to a disposed
        // control.
        service.StyleChanged += this.OnThemeChangedHandle;
      }
    }

    #endregion

    #region M e t h o d s

    /// <summary>
    ///  Releases the unmanaged resources used by the WaitControl and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Hiding first raises OnVisibleChanged, which stops the spinner before its resources are
        // released.
        this.Visible = false;

        IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
        if (service != null)
        {
          service.StyleChanged -= this.OnThemeChangedHandle;
        }

        this.drawBorderPen.Dispose();

        if (this.components != null)
          this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void OnThemeChangedHandle(object sender, EventArgs e)
    {
      // The sender is cast to IVisualStyleService, so StyleChanged must be raised with the service
      // as sender.
      this.UpdateColorsFromStyle((IVisualStyleService)sender);
    }

    private void UpdateColorsFromStyle(IVisualStyleService service)
    {
      if (service == null)
      {
        return;
      }

      if (this.drawBorderPen != null)
      {
        this.drawBorderPen.Color = service.GetColor(SkinColors.Frame);
      }

      // These go through the ForeColor and BackColor overrides, which also copy the colors to the
      // child controls.
      this.ForeColor = service.GetColor(this.skinForeColor);
      this.BackColor = service.GetColor(this.skinBackColor);
    }

    private void OnDescriptionLinkClick(object sender, HyperlinkClickEventArgs e)
    {
      if (DescriptionLinkClick != null)
        DescriptionLinkClick(sender, e);
    }

    private void ApplyResources()
    {
      this.lbWait.Text = ControlsRes.WaitControl_lbWait_Text;
    }

    #endregion

    #region E v e n t s

    /// <summary>
    /// Occurs when the hyperlink in the control is clicked
    /// </summary>
    public event HyperlinkClickEventHandler DescriptionLinkClick;

    #endregion

    #region P r o p e r t i e s

    /// <summary>
    /// Gets/Sets text of control.
    /// </summary>
    public override string Text
    {
      get { return Caption; }
      set { Caption = value; }
    }

    /// <summary>
    /// Gets/Sets text of caption Label control.
    /// </summary>
    public string Caption
    {
      get { return this.lbWait.Text; }
      set
      {
        // Null or empty text hides the caption label, so its auto-sized row collapses.
        this.lbWait.Visible = !string.IsNullOrEmpty(value);
        this.lbWait.Text = value;
      }
    }

    /// <summary>
    /// Gets/Sets visibility of border of control.
    /// </summary>
    public bool DrawBorder
    {
      get
      {
        return drawBorder;
      }
      set
      {
        drawBorder = value;
      }
    }

    /// <summary>
    /// Gets/Sets text of description Label control.
    /// </summary>
    public string Description
    {
      get { return this.lbDescription.Text; }
      set
      {
        this.lbDescription.Visible = !string.IsNullOrEmpty(value);
        this.lbDescription.Text = value;
      }
    }

    /// <summary>
    /// Adds buttons to wait control
    /// </summary>
    /// <param name="buttons">Buttons to be added to the control display</param>
    public void SetButtons(string[] buttons)
    {
      // Null leaves the current links unchanged. An empty array clears and hides them.
      if (buttons == null)
        return;

      // Generate and assign HTML for the buttons
      StringBuilder sb = new StringBuilder(buttons.Length * 10);

      foreach (string button in buttons)
      {
        if (sb.Length > 0)
          sb.Append("    ");
        // Each string is both the link target and its visible text, so HyperlinkClick reports the
        // clicked string. For {"Cancel","Retry"} this gives two links separated by four spaces.
        sb.AppendFormat("<href=\"{0}\">{0}</href>", button);
      }

      this.lbButtons.Text = sb.ToString();
      this.lbButtons.Visible = (this.lbButtons.Text.Trim().Length > 0);
    }

    /// <summary>
    /// Sets background color of wait control
    /// </summary>
    public override Color BackColor
    {
      set
      {
        base.BackColor = value;
        this.loadingCircle.BackColor = this.lbDescription.BackColor = this.lbWait.BackColor = value;
      }
    }

    /// <summary>
    /// Sets foreground color of wait control
    /// </summary>
    public override Color ForeColor
    {
      set
      {
        base.ForeColor = value;
        this.lbWait.ForeColor = this.lbDescription.ForeColor = value;
      }
    }

    /// <summary>
    /// Gets/Sets active state used by LoadingCircle.
    /// </summary>
    public bool Active
    {
      get
      {
        return active;
      }
      set
      {
        this.active = value;
        // The field changes at once. Off the UI thread, visibility is posted with BeginInvoke, so
        // Visible may lag behind Active.
        if (!this.InvokeRequired)
        {
          this.Visible = value;
        }
        else
        {
          this.BeginInvoke(
            new MethodInvoker(() => this.Visible = value),
            null);
        }
      }
    }

    /// <summary>
    /// Gets/Sets control's background color based on active skin.
    /// </summary>
    public SkinColors SkinBackColor
    {
      get { return skinBackColor; }
      set
      {
        if (skinBackColor != value)
        {
          skinBackColor = value;
          this.UpdateColorsFromStyle(ServiceManager.VisualStyle);
        }
      }
    }

    /// <summary>
    /// Gets/Sets control's text color based on active skin.
    /// </summary>
    public SkinColors SkinForeColor
    {
      get { return skinForeColor; }
      set
      {
        if (skinForeColor != value)
        {
          skinForeColor = value;
          this.UpdateColorsFromStyle(ServiceManager.VisualStyle);
        }
      }
    }
    #endregion

    #region S t a t i c

    /// <summary>
    /// Places the standard "Wait..." user control to the specified parent at the center position. Along with the parent the window also defines the standard caption and description.
    /// </summary>
    /// <param name="parent">Parent control</param>
    /// <param name="caption">Caption text</param>
    /// <param name="description">Description text</param>
    /// <returns>WaitControl</returns>
    public static WaitControl PlaceStandardWaitControl(Control parent, string caption, string description)
    {
      WaitControl ctl = new WaitControl();
      ctl.Caption = caption;
      ctl.Description = description;
      // The overlay is re-centred whenever the parent is resized. RemoveStandardWaitControl
      // unhooks this handler.
      parent.SizeChanged += ctl.WaitControlParentCenter;
      ctl.Visible = false;
      // The full type name is the key that RemoveStandardWaitControl looks up in parent.Controls.
      ctl.Name = typeof(WaitControl).FullName;
      parent.Controls.Add(ctl);
      // This call needs Parent, so it must come after Controls.Add.
      ctl.WaitControlParentCenter(parent, EventArgs.Empty);
      return ctl;
    }

    /// <summary>
    /// Removes the standard wait control from the specified parent.
    /// </summary>
    /// <param name="parent">Control the WaitControl is placed on</param>
    /// <exception cref="System.ArgumentNullException">parent</exception>
    public static void RemoveStandardWaitControl(Control parent)
    {
      if (parent == null)
      {
        throw new ArgumentNullException("parent");
      }

      string name = typeof(WaitControl).FullName;
      // If no overlay with that name is present, nothing happens.
      if (parent.Controls.ContainsKey(name))
      {
        WaitControl ctl = (WaitControl)parent.Controls[name];
        ctl.Visible = false;
        parent.SizeChanged -= ctl.WaitControlParentCenter;
        parent.Controls.Remove(ctl);
        ctl.Dispose(true);
      }
    }

    /// <summary>
    /// Places the standard "Wait..." user control to the specified parent at the center position. Along with the parent window the window also defines the standard caption.
    /// </summary>
    /// <param name="parent">Parent window</param>
    /// <param name="caption">Caption text</param>
    public static WaitControl PlaceStandardWaitControl(Control parent, string caption)
    {
      return PlaceStandardWaitControl(parent, caption, string.Empty);
    }

    #endregion

    #region O v e r r i d e   m e t h o d s

    /// <inheritdoc />
    protected override void OnVisibleChanged(EventArgs e)
    {
      // The spinner animates only while the overlay is visible.
      this.loadingCircle.Active = this.Visible;
      base.OnVisibleChanged(e);

      if (Visible)
      {
        // BringToFront keeps the overlay above sibling controls added later.
        this.BringToFront();
        using (Graphics gr = this.CreateGraphics())
        {
          // This paints straight away instead of waiting for a queued WM_PAINT, which a UI thread
          // busy with the long operation would not process.
          this.OnPaintBackground(new PaintEventArgs(gr, this.Bounds));
          this.OnPaint(new PaintEventArgs(gr, this.Bounds));
          // The labels are repainted the same way so the text shows together with the background.
          UnsafeNativeMethods.SendMessage(this.lbWait.Handle, WM_PAINT, 0, 0);
          UnsafeNativeMethods.SendMessage(this.lbDescription.Handle, WM_PAINT, 0, 0);
        }
      }
    }

    /// <inheritdoc />
    protected override void OnPaint(PaintEventArgs e)
    {
      using (SolidBrush brush = new SolidBrush(this.BackColor))
      {
        e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
      }

      if (DrawBorder)
      {
        // The pen covers one pixel beyond the given width and height, so 1 is taken off to keep
        // the border inside the control.
        e.Graphics.DrawRectangle(this.drawBorderPen, 0, 0, this.Width - 1, this.Height - 1);
      }
    }

    /// <summary>
    /// Centers the standard wait control horizontally and vertically within its parent,
    /// e.g. after the parent has been resized.
    /// </summary>
    private void WaitControlParentCenter(object sender, EventArgs e)
    {
      // Integer division, e.g. parent 400x300 and overlay 145x46 give Left 127, Top 127. If the
      // overlay is larger than the parent, the offset is negative.
      this.Left = (this.Parent.ClientSize.Width - this.Width) / 2;
      this.Top = (this.Parent.ClientSize.Height - this.Height) / 2;
    }
    #endregion
  }
}
