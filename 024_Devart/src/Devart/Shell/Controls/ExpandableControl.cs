/*
 * Implements a panel with a header row holding a plus/minus button and a caption, plus a content
 * area that can be collapsed to the header's height. Controls added to the panel itself are moved
 * into the content area. The expanded height comes either from the last height set from outside
 * while expanded, or, with AutoHeight, from the lowest visible content control. Clicks on the
 * button or caption, or the caption's mnemonic, toggle the state through one path. That path
 * relayouts the panel and then raises Expand or Collapse.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Controls
{
  public class ExpandableControl : DevExpress.XtraEditors.PanelControl
  {
    Panel hostPanel;
    TransparentButton button;
    DevExpress.XtraEditors.LabelControl label;
    Panel pnContent;

    bool drawLine;
    bool autoHeight;

    bool isExpanded = true;
    /// <summary>
    /// Remembers the height to return to when expanding; it is updated only by outside resizes made
    /// while expanded.
    /// </summary>
    int lastHeight;

    /// <summary>
    /// Set during UpdateLayout so the control's own resizing, such as collapsing to 18, does not
    /// overwrite lastHeight.
    /// </summary>
    bool blockResize;

    EventHandler expand;
    EventHandler collapse;

    private Container components = new Container();

    public ExpandableControl()
    {
      // Init the control
      InitializeComponent();

      UpdateButtonStyle();

      ControlAdded += ControlAdded_Event;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    public bool AutoHeight
    {
      get { return autoHeight; }
      set { autoHeight = value; }
    }

    public bool IsExpanded
    {
      get { return isExpanded; }
      set
      {
        // Setting a different value toggles through DoExpandCollapse, so it is silently ignored
        // while ExpandEnabled is false.
        if (isExpanded != value)
        {
          DoExpandCollapse();
        }
      }
    }

    public override string Text
    {
      get { return label.Text; }
      set { label.Text = value; }
    }

    public bool DrawLine
    {
      get { return drawLine; }
      set { drawLine = value; UpdateLineStyles(); }
    }

    public bool ExpandEnabled
    {
      get { return button.Visible; }
      set { button.Visible = value; UpdateLineStyles(); }
    }

    public void BeginUpdateLayout()
    {
      SuspendLayout();
      pnContent.SuspendLayout();
    }

    public void DoExpand()
    {
      if (!IsExpanded)
        DoExpandCollapse();
    }

    public void DoCollapse()
    {
      if (IsExpanded)
        DoExpandCollapse();
    }

    public void EndUpdateLayout()
    {
      // Must follow a BeginUpdateLayout call; the content panel resumes first, then the control,
      // then the height is recomputed.
      pnContent.ResumeLayout();
      ResumeLayout();
      UpdateLayout();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      // Skipped until a handle exists, so no height is forced while the control is still being
      // built.
      if (IsHandleCreated)
        UpdateLayout();
      base.OnLayout(levent);
    }

    protected override bool ProcessMnemonic(char charCode)
    {
      if (Control.IsMnemonic(charCode, label.Text))
      {
        DoExpandCollapse();
        return true;
      }
      return base.ProcessMnemonic(charCode);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (!blockResize && (isExpanded) && ((specified & BoundsSpecified.Height) != 0))
      {
        lastHeight = height;
      }
    }

    int DesiredHeight
    {
      get
      {
        if (autoHeight)
          return CalcDesiredHeight();
        else
          return lastHeight;
      }
    }

    /// <summary>
    /// Takes the largest Bottom among visible content controls and adds the header height; for
    /// bottoms 40 and 75 and a header of 18 this gives 93, and UpdateLayout then adds 4 for 97.
    /// </summary>
    int CalcDesiredHeight()
    {
      int pnHeight = 0;
      foreach (Control control in pnContent.Controls)
      {
        int bottom = (control.Visible) ? control.Bottom : 0;
        if (bottom > pnHeight)
          pnHeight = bottom;
      }

      return pnHeight + hostPanel.Height;
    }

    void DoExpandCollapse()
    {
      // Every toggle path passes through here, so hiding the button disables collapsing entirely.
      if (!ExpandEnabled)
        return;

      isExpanded = !isExpanded;
      UpdateLayout();
      if (isExpanded)
        DoExpandEvent();
      else
        DoCollapseEvent();
    }

    void UpdateLayout()
    {
      BorderStyle = (isExpanded) ? BorderStyles.Default : BorderStyles.NoBorder;
      UpdateLineStyles();
      UpdateButtonStyle();
      blockResize = true;
      try
      {
        if (!isExpanded)
          Height = 18;
        else
          Height = (autoHeight) ? DesiredHeight + 4 : DesiredHeight;
      }
      finally
      {
        blockResize = false;
      }
    }

    void UpdateButtonStyle()
    {
      button.Kind = (isExpanded) ? ButtonPredefines.Minus : ButtonPredefines.Plus;
      button.Transparent = isExpanded;
    }

    void UpdateLineStyles()
    {
      // The caption line shows only when DrawLine is on and either the panel is collapsed or the
      // expand button is hidden.
      label.LineVisible = drawLine && (ExpandEnabled ? !isExpanded : true);
    }

    void DoExpandEvent()
    {
      if (expand != null)
      {
        expand.Invoke(this, EventArgs.Empty);
      }
    }

    void DoCollapseEvent()
    {
      if (collapse != null)
      {
        collapse.Invoke(this, EventArgs.Empty);
      }
    }

    void InitializeComponent()
    {
      hostPanel = new Panel();
      button = new TransparentButton();
      label = new DevExpress.XtraEditors.LabelControl();
      pnContent = new Panel();

      SuspendLayout();
      hostPanel.SuspendLayout();

      // hostPanel
      hostPanel.Controls.Add(label);
      hostPanel.Controls.Add(button);
      hostPanel.Dock = DockStyle.Top;
      hostPanel.Size = new Size(100, 18);

      // button
      button.Dock = DockStyle.Left;
      button.ImageLocation = ImageLocation.MiddleCenter;
      button.Location = new Point(0, 0);
      button.Name = "btButton";
      button.Size = new Size(18, 18);
      button.TabStop = false;
      button.Click += (a, c) => DoExpandCollapse();
      
      // lbLabel
      label.Dock = DockStyle.Fill;
      label.AutoSizeMode = LabelAutoSizeMode.None;
      label.LineVisible = false;
      label.Padding = new Padding(4, 0, 0, 0);
      label.LineLocation = LineLocation.Default;
      label.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Default;
      label.Name = "lbLabel";
      label.TabStop = false;
      label.Click += (a, c) => DoExpandCollapse();
      label.DoubleClick += (a, c) => DoExpandCollapse();

      // pnContent
      pnContent.Dock = DockStyle.Fill;
      pnContent.Name = "pnContent";
      
      // Self
      Controls.Add(pnContent);
      Controls.Add(hostPanel);
      Size = new System.Drawing.Size(150, 150);

      hostPanel.ResumeLayout();
      ResumeLayout(true);
    }

    /// <summary>
    /// Subscribed after InitializeComponent, so the header and content panels themselves stay
    /// direct children while every later addition is moved into the content panel.
    /// </summary>
    void ControlAdded_Event(object sender, ControlEventArgs e)
    {
      SuspendLayout();
      Controls.Remove(e.Control);
      pnContent.Controls.Add(e.Control);
      ResumeLayout(true);
    }

    /// <summary>
    /// event is raised when the control is expanded
    /// </summary>
    public event EventHandler Expand
    {
      add { expand = (EventHandler)Delegate.Combine(expand, value); }
      remove { expand = (EventHandler)Delegate.Remove(expand, value); }
    }

    /// <summary>
    /// event is raised when the control is collapsed
    /// </summary>
    public event EventHandler Collapse
    {
      add { collapse = (EventHandler)Delegate.Combine(collapse, value); }
      remove { collapse = (EventHandler)Delegate.Remove(collapse, value); }
    }
  }
}
