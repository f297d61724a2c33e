/*
 * A tree control that takes its colors from the visual style service, when one is registered, and
 * reapplies them on every style change. It also offers nestable BeginUpdate/EndUpdate redraw
 * suppression and stops base scaling once bounds are set. After each layout pass, every node in a
 * collection gets the widest node's width and shared per-column widths. Node and collection
 * drawing go through skin view controllers.
 */
namespace Devart.Shell.Controls
{
  using System;
  using System.Drawing;
  using System.Collections.Generic;
  using Devart.Common;
  using Crownwood.DotNetMagic.Controls;
  using System.ComponentModel;
  using System.Windows.Forms;

  public class CustomTreeView : TreeControl
  {
    /// <summary>
    /// True only while ScaleCore runs. SetBoundsCore then throws after applying the bounds, and
    /// ScaleCore catches the throw.
    /// </summary>
    private bool isSuspended;
    /// <summary>
    /// Nesting depth of BeginUpdate calls that EndUpdate has not yet balanced.
    /// </summary>
    private int updateCount;

    public CustomTreeView()
    {
      this.InitializeComponent();

      // With no service registered, the control keeps the colors and line visibility set by
      // InitializeComponent.
      IVisualStyleService visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
      if (visualStyleService != null)
      {
        this.LineVisibility = LineBoxVisibility.Nowhere;
        visualStyleService.StyleChanged += new EventHandler(this.VisualStyleService_StyleChanged);
        // Applies the current skin right away rather than waiting for the first style change.
        this.VisualStyleService_StyleChanged(visualStyleService, EventArgs.Empty);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        IVisualStyleService visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
        if (visualStyleService != null)
        {
          // A new delegate removes the earlier subscription because delegates compare equal when
          // their target and method match.
          visualStyleService.StyleChanged -= new EventHandler(this.VisualStyleService_StyleChanged);
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Forwards to the base property and only adds designer category, description and default
    /// metadata.
    /// </summary>
    [Category("Nodes")]
    [Description("Can nodes labels be edited.")]
    [DefaultValue(false)]
    public bool LabelEdit
    {
      get { return base.LabelEdit; }
      set { base.LabelEdit = value; }
    }

    /// <summary>
    /// Only the outermost call turns redraw off. For example, Begin, Begin, End leaves drawing
    /// suppressed, and the second End restores it.
    /// </summary>
    public void BeginUpdate()
    {
      if (this.updateCount == 0)
      {
        // Don't draw while loading.
        UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.WM_SETREDRAW, 0, 0);
      }
      this.updateCount++;
    }

    public void EndUpdate()
    {
      // Surplus EndUpdate calls at zero depth are ignored, so the count never goes negative.
      if (this.updateCount > 0)
      {
        this.updateCount--;
        if (this.updateCount == 0)
        {
          UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.WM_SETREDRAW, 1, 0);
          // Repaints everything that changed while redraw was off.
          this.Refresh();
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // Node layout depends on the client width, so cached node drawing is discarded before the
      // base handles the resize.
      this.InvalidateNodeDrawing();
      base.OnSizeChanged(e);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      // The check comes after the base call, so the new bounds are applied before the throw cuts
      // short the caller.
      if (this.isSuspended)
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Once base scaling makes a SetBoundsCore call, that call throws, so the rest of
    /// base.ScaleCore is skipped. The exception is swallowed here.
    /// </summary>
    protected override void ScaleCore(float dx, float dy)
    {
      this.isSuspended = true;
      try
      {
        base.ScaleCore(dx, dy);
      }
      catch (NotSupportedException)
      {
      }
      finally
      {
        // Resets even on other exceptions, so ordinary bounds changes never throw.
        this.isSuspended = false;
      }
    }

    protected override void CreateChildControls()
    {
      base.CreateChildControls();
      // Showing or hiding the vertical scrollbar changes the width available to nodes, so layout
      // is recomputed and repainted.
      this._vBar.VisibleChanged += new EventHandler(vBar_VisibleChanged);
    }

    /// <summary>
    /// After base layout, widens each node's MaxBounds to the widest node and merges column widths
    /// by index using the maximum. For example, [40,10] and [30,25,5] become [40,25,5].
    /// </summary>
    protected override Rectangle CalculateNodeCollection(Graphics g, NodeCollection nc, Point topLeft)
    {
      Rectangle rect = base.CalculateNodeCollection(g, nc, topLeft);
      int maxWidth = 0;
      List<int> indents = new List<int>();
      foreach (Node node in nc)
      {
        maxWidth = Math.Max(maxWidth, node.Cache.Bounds.Width);
        if (node.Cache.ColumnsWidths != null)
        {
          for (int i = 0; i < node.Cache.ColumnsWidths.Length; i++)
          {
            if (i > indents.Count - 1)
            {
              indents.Add(node.Cache.ColumnsWidths[i]);
            }
            else
            {
              indents[i] = Math.Max(indents[i], node.Cache.ColumnsWidths[i]);
            }
          }
        }
      }
      int[] indentArray = indents.ToArray();

      foreach (Node node in nc)
      {
        node.Cache.MaxBounds = new Rectangle(node.Bounds.X, node.Bounds.Y, maxWidth, node.Bounds.Height);
        // Every node in the collection shares this one array instance.
        node.Cache.ColumnsWidths = indentArray;
      }

      return rect;
    }
    
    protected internal override DefaultCollectionVC CreateCollectionVC()
    {
      return new SkinDefaultCollectionVC();
    }
    
    protected internal override DefaultNodeVC CreateDefaultNodeVC()
    {
      return new SkinDefaultNodeVC();
    }

    /// <summary>
    /// Sets designer defaults. An ImageIndex of -1 means no image by default.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.BorderStyle = TreeBorderStyle.Solid;
      this.AutoEdit = false;
      this.AllowDrop = false;
      this.IgnoreEnsureDisplayedH = true;
      this.ForeColor = SystemColors.WindowText;
      this.ImageIndex = -1;
      this.LabelEdit = false;
      this.Name = "CustomTreeView";
      this.SelectedImageIndex = -1;
      this.ResumeLayout(false);
    }

    private void VisualStyleService_StyleChanged(object sender, EventArgs e)
    {
      // The sender is the service both when the event fires and when the constructor calls this
      // directly.
      IVisualStyleService visualStyleService = (IVisualStyleService)sender;
      this.BoxDrawStyle = DrawStyle.Gradient;
      this.Corner.BackColor = visualStyleService.GetColor(SkinColors.ControlBase);
      this.BackColor = visualStyleService.GetColor(SkinColors.WindowBack);
      this.ForeColor = visualStyleService.GetColor(SkinColors.WindowText);
      this.LineColor = visualStyleService.GetColor(SkinColors.WindowBorder);
      // Selection without focus uses the hot-item back color at alpha 100 of 255, so it looks
      // lighter than the focused selection.
      this.SelectedNoFocusBackColor = Color.FromArgb(100, visualStyleService.GetColor(SkinColors.HotItemBack));
      this.SelectedBackColor = visualStyleService.GetColor(SkinColors.HotItemBack);
      this.SelectedForeColor = visualStyleService.GetColor(SkinColors.HotItemText);
      this.BorderColor = visualStyleService.GetColor(SkinColors.ControlBorder);
    }

    private void vBar_VisibleChanged(object sender, EventArgs e)
    {
      // Same reasoning as OnSizeChanged: the visible width changed.
      this.InvalidateNodeDrawing();
      this.Refresh();
    }
  }
}
