/*
 * Renders tree nodes for a Crownwood TreeControl and lets per-node controllers take over drawing
 * and measuring. When a node's Tag is an INode whose type carries a NodeControllerAttribute, the
 * attribute's type is instantiated once per node and cached. Draw and MeasureSize then hand that
 * controller a ShellNodeGraphics wrapper built from the node's cached bounds. The wrapper routes
 * the controller's calls back into the private helpers here (image, checkbox, text, focus, fore
 * color, background). The image and checkbox helpers move a ref rectangle right, so each later
 * part starts after the previous one. Nodes without a controller fall through to the base skNM
 * drawing and measuring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace jQO2;

/// <summary>
/// The base class for the trees node draw.
/// </summary>
internal class ShellNodeVC : skNM
{
    /// <summary>
    /// The INode and INodeController pair collection.
    /// </summary>
    private Dictionary<Devart.Shell.INode, Devart.Shell.INodeController> nodeControllers = new Dictionary<Devart.Shell.INode, Devart.Shell.INodeController>();

    /// <summary>Performs drawing a node.</summary>
    /// <param name="owner">The tree control where a node is drawing.</param>
    /// <param name="node">The node that will be drawing.</param>
    /// <param name="g">The graphics drawing.</param>
    /// <param name="bounds">The node bounds to draw.</param>
    /// <param name="nodeXpos">X Position from where start drawing images.</param>
    /// <param name="nodeWidth">The width of the node.</param>
    public override void Draw(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node, 
        System.Drawing.Graphics g,
        System.Drawing.Rectangle bounds, 
        int nodeXpos, 
        int nodeWidth)
    {
        // Trimming is set on the shared static DefaultNodeVC.QQwo format, which DrawNodeText also
        // passes to every DrawString, so long node text ends in an ellipsis for all nodes drawn
        // after this point.
        Crownwood.DotNetMagic.Controls.DefaultNodeVC.QQwo.Trimming = 
            System.Drawing.StringTrimming.EllipsisCharacter;
        
        if (node.Tag != null)
        {
            if (node.Tag is Devart.Shell.INode)
            {
                Devart.Shell.INodeController controller = GetNodeController((Devart.Shell.INode)node.Tag);
                if (controller != null)
                {
                    // The controller receives a callback that runs the base drawing, so it can
                    // have the default node drawn itself; the wrapper is disposed when the using
                    // block is left by the return, ending its GraphicsCache.
                    using (ShellNodeGraphics nodeGraphics = new ShellNodeGraphics(this, owner, node, g, nodeXpos, nodeWidth))
                    {
                        controller.Draw((Devart.Shell.INode)node.Tag, nodeGraphics, delegate { base.Draw(owner, node, g, bounds, nodeXpos, nodeWidth); });
                        return;
                    }
                }
            }
        }
        // Reached when Tag is null, is not an INode, or its type has no usable controller.
        base.Draw(owner, node, g, bounds, nodeXpos, nodeWidth);
    }

    /// <summary>Measures the node size.</summary>
    /// <param name="owner">The tree control.</param>
    /// <param name="node">The node to measure.</param>
    /// <param name="g">The graphics.</param>
    /// <returns>Returns the node size.</returns>
    public override Size MeasureSize(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node, System.Drawing.Graphics g)
    {
        Size cachedSize = node.Cache.Size;
        // The base measurement is always taken, but the controller is consulted only when it
        // differs from the size already in node.Cache, so a controller that returns exactly the
        // base size is not asked again on later passes.
        Size baseSize = base.MeasureSize(owner, node, g);
        if (node.Tag != null && cachedSize != baseSize)
        {
            if (node.Tag is Devart.Shell.INode)
            {
                Devart.Shell.INode shellNode = (Devart.Shell.INode)node.Tag;
                Devart.Shell.INodeController controller = GetNodeController(shellNode);
                if (controller != null)
                {
                    // With 0 for nodeXpos and nodeWidth, the wrapper's SpaceBounds is just the
                    // cached bounds, adjusted only when ExtendToRight is set.
                    using (ShellNodeGraphics nodeGraphics = new ShellNodeGraphics(this, owner, node, g, 0, 0))
                    {
                        node.Cache.Size = controller.MeasureSize(shellNode, nodeGraphics, baseSize);
                        // Columns are measured after the size is stored, because MeasureColumns
                        // receives the new node.Cache.Size.
                        node.Cache.ColumnsWidths = controller.MeasureColumns(shellNode, nodeGraphics, node.Cache.Size);
                    }
                }
            }
        }
        // Returns the cached size, not baseSize, in every branch; when no controller ran, this is
        // whatever node.Cache already held.
        return node.Cache.Size;
    }

    private void DrawNodeImage(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node,
        System.Drawing.Graphics g,
        ref System.Drawing.Rectangle bounds)
    {
        Size imageSize = GetImageSize(owner, node);
        if (imageSize != Size.Empty)
        {
            int offset = 0;
            int height = imageSize.Height;
            // Worked example: bounds 20 high and a 16x16 image give offset 2; a 24-high image is
            // clipped to height 20 at offset 0.
            if (imageSize.Height > bounds.Height)
            {
                height = bounds.Height;
            }
            else
            {
                offset = (bounds.Height - imageSize.Height) / 2;
            }
            DrawImage(owner, node, g, bounds.X + owner.ImageGapLeft, bounds.Y + offset, imageSize.Width, height);
            // With ImageGapLeft 2, ImageGapRight 3 and a 16-wide image, bounds move right by 21
            // and shrink by 21, so the caller's next element starts after the image. An empty
            // image size leaves bounds unchanged.
            int shift = owner.ImageGapLeft + imageSize.Width + owner.ImageGapRight;
            bounds.X += shift;
            bounds.Width -= shift;
        }
    }

    private void DrawNodeCheck(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node, 
        System.Drawing.Graphics g,
        ref System.Drawing.Rectangle bounds)
    {
        Size checkSize = GetCheckSize(owner, node);
        if (checkSize != Size.Empty)
        {
            Rectangle checkBounds = GetCheckRectangle(owner, checkSize, bounds);
            DrawCheck(owner, node, g, checkBounds);
            // Shifts the caller's bounds past the checkbox and its gaps the same way DrawNodeImage
            // does past the image; no checkbox means no shift.
            int shift = owner.CheckGapLeft + checkSize.Width + owner.CheckGapRight;
            bounds.X += shift;
            bounds.Width -= shift;
        }
    }

    private void DrawNodeText(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node, 
        DevExpress.Utils.Drawing.GraphicsCache cache,
        string text,
        System.Drawing.Color foreColor,
        System.Drawing.Rectangle bounds)
    {
        owner.qkvV();
        bool isSelected = node.IsSelected;
        bool isHot = owner.Ekv5() == node;
        _ = owner.ContainsFocus;
        SolidBrush brush = new SolidBrush(foreColor);
        try
        {
            bool drawn = false;
            Rectangle nodeTextBounds = bounds;
            // Text starts 4 pixels right of the given bounds; the bounds are a copy, so the
            // caller's rectangle is not moved.
            nodeTextBounds.X += 4;
            // When a node is both hot (it equals owner.Ekv5()) and selected, the hot font style
            // wins; each styled font is built from the node font and disposed right after drawing.
            if (isHot && owner.UseHotFontStyle)
            {
                Devart.Shell.Common.Utils.WinUtils.FixFPU();
                using (Font hotFont = new Font(node.NodeFont, owner.HotFontStyle))
                {
                    cache.DrawString(text, hotFont, brush, nodeTextBounds, Crownwood.DotNetMagic.Controls.DefaultNodeVC.QQwo);
                }
                drawn = true;
            }
            else if (isSelected && owner.UseSelectedFontStyle)
            {
                Devart.Shell.Common.Utils.WinUtils.FixFPU();
                using (Font selectedFont = new Font(node.NodeFont, owner.SelectedFontStyle))
                {
                    cache.DrawString(text, selectedFont, brush, nodeTextBounds, Crownwood.DotNetMagic.Controls.DefaultNodeVC.QQwo);
                }
                drawn = true;
            }
            // Falls back to the node's own font when neither styled branch applied, including when
            // the matching style flag is off.
            if (!drawn)
            {
                cache.DrawString(text, node.NodeFont, brush, nodeTextBounds, Crownwood.DotNetMagic.Controls.DefaultNodeVC.QQwo);
            }
        }
        finally
        {
            ((IDisposable)brush).Dispose();
        }
    }

    private void DrawNodeFocus(Crownwood.DotNetMagic.Controls.TreeControl owner,
        Crownwood.DotNetMagic.Controls.Node node, 
        System.Drawing.Graphics g, 
        System.Drawing.Rectangle bounds)
    {
        if (owner.ContainsFocus && owner.FocusNode == node)
        {
            DrawFocusIndication(owner, node, g, bounds);
        }
    }

    private System.Drawing.Color GetNodeForeColor(Crownwood.DotNetMagic.Controls.TreeControl owner, Crownwood.DotNetMagic.Controls.Node node)
    {
        bool isCurrent = owner.qkvV() == node;
        bool isSelected = node.IsSelected;
        bool isHot = owner.Ekv5() == node;
        bool containsFocus = owner.ContainsFocus;
        // Selected or current nodes (current meaning owner.qkvV() returns it) use
        // SelectedForeColor while the tree has focus or the node is current; a selected,
        // non-current node in an unfocused tree keeps node.ForeColor.
        if (isSelected || isCurrent)
        {
            if (containsFocus || isCurrent)
            {
                return owner.SelectedForeColor;
            }
            return node.ForeColor;
        }
        else
        {
            // Otherwise HotForeColor applies only to the hot node and only if it is not
            // Color.Empty.
            if (isHot && owner.HotForeColor != System.Drawing.Color.Empty)
            {
                return owner.HotForeColor;
            }
            return node.ForeColor;
        }
    }

    private Devart.Shell.INodeController GetNodeController(Devart.Shell.INode node)
    {
        Devart.Shell.INodeController controller;
        // A cached entry may be null, so a node without a usable controller is looked up by
        // reflection only once per node instance.
        if (nodeControllers.TryGetValue(node, out controller))
        {
            return controller;
        }
        try
        {
            // Attributes are searched on the node's runtime type including inherited ones, and
            // only the first one found is used.
            object[] attributes = node.GetType().GetCustomAttributes(typeof(Devart.Shell.NodeControllerAttribute), inherit: true);
            if (attributes == null || attributes.Length == 0)
            {
                return null;
            }
            controller = (Devart.Shell.INodeController)Activator.CreateInstance(((Devart.Shell.NodeControllerAttribute)attributes[0]).Type);
            return controller;
        }
        catch
        {
            // Any failure in reading the attribute or creating the controller yields null instead
            // of an exception.
            return null;
        }
        finally
        {
            // Runs on every uncached path, including both null returns and the catch, so the
            // result, null or a controller, is stored for this node; keys compare by the INode
            // instance's own equality.
            nodeControllers.Add(node, controller);
        }
    }

    /// <summary>
    /// Returns the current node's shell graphics
    /// </summary>
    private class ShellNodeGraphics : Devart.Shell.INodeGraphics, IDisposable
    {
        private System.Drawing.Rectangle bounds;
        private System.Drawing.Rectangle spaceBounds;
        private System.Drawing.Rectangle maxBounds;
        private int[] columnsWidths;
        private ShellNodeVC renderer;
        private Crownwood.DotNetMagic.Controls.TreeControl tree;
        private Crownwood.DotNetMagic.Controls.Node node;
        /// <summary>
        /// The cache for graphics object.
        /// </summary>
        private DevExpress.Utils.Drawing.GraphicsCache cache;

        /// <summary>Initializes a new instanse of a class.</summary>
        /// <param name="treeRenderer">The tree control VC.</param>
        /// <param name="tree">The tree control.</param>
        /// <param name="node">The node that should be drawned.</param>
        /// <param name="g">The graphics object.</param>
        /// <param name="nodeXpos">The node X position.</param>
        /// <param name="nodeWidth">The node width.</param>
        public ShellNodeGraphics(ShellNodeVC treeRenderer, Crownwood.DotNetMagic.Controls.TreeControl tree, Crownwood.DotNetMagic.Controls.Node node, System.Drawing.Graphics g, int nodeXpos, int nodeWidth)
        {
            Renderer = treeRenderer;
            Tree = tree;
            Node = node;
            // Bounds, MaxBounds and ColumnsWidths are read from node.Cache once here; the
            // rectangles are value copies, so later cache updates do not change them.
            Bounds = node.Cache.Bounds;
            MaxBounds = node.Cache.MaxBounds;
            ColumnsWidths = node.Cache.ColumnsWidths;
            // With empty cached bounds, SpaceBounds keeps its default empty rectangle.
            if (Bounds != System.Drawing.Rectangle.Empty)
            {
                SpaceBounds = CalcSpaceBounds(Tree, Bounds, nodeXpos, nodeWidth);
            }
            // The wrapper owns this GraphicsCache and every drawing call below goes through it, so
            // they must all come before Dispose.
            Cache = new DevExpress.Utils.Drawing.GraphicsCache(g);
        }

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, Cache, Tree and Renderer are null, so Graphics and the drawing
            // methods can no longer be used; a second Dispose does nothing more because Cache is
            // checked first.
            if (Cache != null)
            {
                Cache.Dispose();
                Cache = null;
            }
            Tree = null;
            Renderer = null;
        }

        /// <summary>Gets the graphics object for drawing.</summary>
        public System.Drawing.Graphics Graphics
        {
            get
            {
                return Cache.Graphics;
            }
        }

        /// <summary>Gets a node bounds.</summary>
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            private set
            {
                bounds = value;
            }
        }
        /// <summary>Gets a node space bounds.</summary>
        public System.Drawing.Rectangle SpaceBounds
        {
            get
            {
                return spaceBounds;
            }
            private set
            {
                spaceBounds = value;
            }
        }
        /// <summary>Gets a node maximum bounds.</summary>
        public System.Drawing.Rectangle MaxBounds
        {
            get
            {
                return maxBounds;
            }
            private set
            {
                maxBounds = value;
            }
        }
        /// <summary>Gets a list of node columns widths.</summary>
        public int[] ColumnsWidths
        {
            get
            {
                return columnsWidths;
            }
            private set
            {
                columnsWidths = value;
            }
        }

        /// <summary>Gets a value that indicates whether a node is active.</summary>
        public bool IsEditorActive
        {
            get
            {
                // True when the tree's FkvC() returns this wrapper's node.
                return Tree.FkvC() == Node;
            }
        }

        /// <summary>Gets a value that indicates whether a node is selected.</summary>
        public bool IsSelected
        {
            get
            {
                return Node.IsSelected;
            }
        }

        /// <summary>Gets a font of a node.</summary>
        public System.Drawing.Font Font
        {
            get
            {
                return Node.NodeFont;
            }
        }

        private ShellNodeVC Renderer
        {
            get
            {
                return renderer;
            }
            set
            {
                renderer = value;
            }
        }

        private Crownwood.DotNetMagic.Controls.TreeControl Tree
        {
            get
            {
                return tree;
            }
            set
            {
                tree = value;
            }
        }

        /// <summary>Gets the node.</summary>
        private Crownwood.DotNetMagic.Controls.Node Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        private DevExpress.Utils.Drawing.GraphicsCache Cache
        {
            get
            {
                return cache;
            }
            set
            {
                cache = value;
            }
        }

        /// <summary>
        /// Draws the image of the node.
        /// </summary>
        /// <param name="bounds">The node bounds.</param>
        public void DrawImage(ref System.Drawing.Rectangle bounds)
        {
            // The ref rectangle comes back shifted past the image, letting the caller place the
            // next element with it.
            Renderer.DrawNodeImage(Tree, Node, Cache.Graphics, ref bounds);
        }

        /// <summary>
        /// Draws the text of the node.
        /// </summary>
        /// <param name="text">The text of the node.</param>
        /// <param name="foreColor">The fore color.</param>
        /// <param name="bounds">The node bounds.</param>
        public void DrawText(string text, System.Drawing.Color foreColor, System.Drawing.Rectangle bounds)
        {
            Renderer.DrawNodeText(Tree, Node, Cache, text, foreColor, bounds);
        }

        /// <summary>Gets the node's color.</summary>
        public System.Drawing.Color GetForeColor()
        {
            return Renderer.GetNodeForeColor(Tree, Node);
        }

        /// <summary>Draw the node's border.</summary>
        public void DrawFocusIndicator()
        {
            Renderer.DrawNodeFocus(Tree, Node, Cache.Graphics, Bounds);
        }

        /// <summary>Draw the node background.</summary>
        /// <param name="bounds">The background bounds.</param>
        public void DrawBackground(System.Drawing.Rectangle bounds)
        {
            // The left edge of the given bounds is passed as the renderer's x position argument.
            Renderer.DrawBackground(Tree, Node, Cache.Graphics, bounds, bounds.Left);
        }

        /// <summary>
        /// Measures the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="stringFormat">The string format.</param>
        /// <returns>
        /// Returns the size of rendered text.
        /// </returns>
        public System.Drawing.Size CalcTextSize(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat)
        {
            // Measures with the node's Font property through the GraphicsCache, and ToSize
            // truncates the floating-point result.
            return Cache.CalcTextSize(text, Font, stringFormat, -1).ToSize();
        }

        private System.Drawing.Rectangle CalcSpaceBounds(Crownwood.DotNetMagic.Controls.TreeControl tree, System.Drawing.Rectangle bounds, int nodeXpos, int nodeWidth)
        {
            // Example: bounds (0, 0, 300, 20), nodeXpos 40 and nodeWidth 100 give X 40 and width
            // 300 - 140 = 160, so Right is 200.
            System.Drawing.Rectangle result = bounds;
            result.X += nodeXpos;
            result.Width -= nodeXpos + nodeWidth;
            // When ExtendToRight is set, both branches make Right equal rightPoint.X: with
            // rightPoint.X 250 the width grows from 160 to 210, and with 180 it shrinks to 140.
            if (tree.ExtendToRight)
            {
                // The point is built from tree.jkve().Right and passed through tree.wkuP; only its
                // X coordinate is used.
                System.Drawing.Point rightPoint = tree.wkuP(new System.Drawing.Point(tree.jkve().Right, 0));
                if (rightPoint.X > result.Right)
                {
                    result.Width += rightPoint.X - result.Right;
                }
                else
                {
                    result.Width -= result.Right - rightPoint.X;
                }
            }
            return result;
        }

        /// <summary>
        /// Draw the checkbox.
        /// </summary>
        /// <param name="nodeBounds">The node bounds.</param>
        public void DrawCheckbox(ref System.Drawing.Rectangle nodeBounds)
        {
            // Uses the Graphics property, which reads Cache.Graphics, and moves nodeBounds past
            // the checkbox for the caller.
            Renderer.DrawNodeCheck(Tree, Node, Graphics, ref nodeBounds);
        }
    }
}
