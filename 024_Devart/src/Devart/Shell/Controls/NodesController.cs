/*
 * Tree-node view controller that lets a node's data object take over its measuring and drawing. A
 * node whose Tag is an INode whose type carries NodeControllerAttribute gets an INodeController
 * instance. That controller is created once and cached per INode. Draw and MeasureSize hand such a
 * controller a short-lived NodeGraphics object. NodeGraphics routes its drawing calls back into
 * this class's private helpers for image, check box, text, background and focus, so a controller
 * can compose the default pieces. Nodes without a controller fall through to the base skin drawing
 * and measuring.
 */
using System;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Controls;
using System.Drawing;
using Devart.Shell.Common.Utils;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
    internal class NodesController : SkinDefaultNodeVC
    {
        /// <summary>
        /// Cache of controllers keyed by INode instance, not by type, so each node object gets its
        /// own controller; a null value records that none could be made.
        /// </summary>
        private Dictionary<INode, INodeController> controllers = new Dictionary<INode, INodeController>();



        public override void Draw(TreeControl tc, Node node, Graphics g, System.Drawing.Rectangle clipRectangle, int leftOffset, int rightOffset)
        {
            // _format is the shared string format used by DrawText, so all text drawn here is cut
            // with an ellipsis when it overflows its rectangle.
            _format.Trimming = StringTrimming.EllipsisCharacter;
            if (node.Tag != null)
            {
                INode n = node.Tag as INode;
                if (n != null)
                {
                    INodeController controller = GetNodeController(n);
                    if (controller != null)
                    {
                        // The callback lets the controller fall back to the base drawing for this
                        // node; the using block disposes the NodeGraphics and its GraphicsCache
                        // after the controller returns.
                        using (NodeGraphics nodeGraphics = new NodeGraphics(this, tc, node, g, leftOffset, rightOffset))
                            controller.Draw(n, nodeGraphics, delegate() { dr(tc, node, g, clipRectangle, leftOffset, rightOffset); });
                        // Returning here skips the base drawing, which then runs only if the
                        // controller invokes the callback.
                        return;
                    }
                }
            }
            base.Draw(tc, node, g, clipRectangle, leftOffset, rightOffset);
        }

        public override Size MeasureSize(TreeControl tc, Node node, Graphics g)
        {
            var oldSize = node.Cache.Size;
            System.Drawing.Size size = base.MeasureSize(tc, node, g);
            // The controller is asked only when the base measurement differs from the cached size;
            // otherwise the cached size is returned unchanged.
            if (node.Tag != null && oldSize != size)
            {
                INode n = node.Tag as INode;
                if (n != null)
                {
                    INodeController controller = GetNodeController(n);
                    if (controller != null)
                        using (NodeGraphics nodeGraphics = new NodeGraphics(this, tc, node, g, 0, 0))
                        {
                            node.Cache.Size = controller.MeasureSize(n, nodeGraphics, size);
                            // Column widths are derived from the controller's adjusted size, not
                            // from the base size, so the order of these two calls matters.
                            node.Cache.ColumnsWidths = controller.MeasureColumns(n, nodeGraphics, node.Cache.Size);
                        }
                }
            }
            return node.Cache.Size;
        }

        private void DrawImage(TreeControl tc, Node node, Graphics g, ref Rectangle rect)
        {
            Size sz = GetImageSize(tc, node);
            if (sz != Size.Empty)
            {
                int top = 0;
                int height = sz.Height;
                // An image taller than the row is clipped to the row height at the top; a shorter
                // one is centred. Example: image 16 high in a 20 pixel row gives top 2 and height
                // 16.
                if (sz.Height > rect.Height)
                    height = rect.Height;
                else
                    top = (rect.Height - sz.Height) / 2;
                DrawImage(tc, node, g, rect.X + tc.ImageGapLeft, rect.Y + top, sz.Width, height);
                int indent = tc.ImageGapLeft + sz.Width + tc.ImageGapRight;
                // The rectangle is passed by ref and shrunk from the left so the next element
                // drawn starts after the image. Example: gaps 2 and 3 with a 16 pixel image shift
                // X by 21.
                rect.X += indent;
                rect.Width -= indent;
            }
        }

        private void DrawCheck(TreeControl tc, Node node, Graphics g, ref Rectangle rect)
        {
            Size sz = GetCheckSize(tc, node);
            if (sz != Size.Empty)
            {
                Rectangle r = GetCheckRectangle(tc, sz, rect);
                DrawCheck(tc, node, g, r);
                // The check box advances the rectangle the same way as the image, by its left gap,
                // width and right gap.
                int indent = tc.CheckGapLeft + sz.Width + tc.CheckGapRight;
                rect.X += indent;
                rect.Width -= indent;
            }
        }

        private void DrawText(TreeControl tc, Node n, GraphicsCache g, string text, Color color, System.Drawing.Rectangle rect)
        {
            bool selected = n.IsSelected;
            bool hotNode = tc.HotNode == n;

            using (Brush b = new SolidBrush(color))
            {
                bool isCustom = false;
                System.Drawing.Rectangle textRect = rect;
                // Text starts 4 pixels inside the given rectangle.
                textRect.X += 4;
                // The hot font style takes priority over the selected style when both apply;
                // isCustom tracks whether a styled font was used so the plain node font is the
                // fallback.
                if (hotNode && tc.UseHotFontStyle)
                {
                    WinUtils.FixFPU();
                    using (Font f = new Font(n.NodeFont, tc.HotFontStyle))
                        g.DrawString(text, f, b, textRect, _format);
                    isCustom = true;
                }
                else if (selected && tc.UseSelectedFontStyle)
                {
                    WinUtils.FixFPU();
                    using (Font f = new Font(n.NodeFont, tc.SelectedFontStyle))
                        g.DrawString(text, f, b, textRect, _format);
                    isCustom = true;
                }
                if (!isCustom)
                    g.DrawString(text, n.NodeFont, b, textRect, _format);
            }
        }

        private void DrawFocusIndicator(TreeControl tc, Node node, Graphics g, Rectangle rect)
        {
            if (tc.ContainsFocus && (tc.FocusNode == node))
                DrawFocusIndication(tc, node, g, rect);
        }

        private Color GetForeColor(TreeControl tc, Node n)
        {
            Node overNode = tc.DragOverNode;
            bool selected = n.IsSelected;
            bool hotNode = tc.HotNode == n;
            bool focused = tc.ContainsFocus;

            // A selected node, or the current drag target, uses the selected colour only while the
            // tree has focus or during drag-over; a selected node in an unfocused tree keeps its
            // own colour. HotForeColor applies to a hovered node only when it is not Color.Empty.
            if (selected || overNode == n)
            {
                if (focused || overNode == n)
                    return tc.SelectedForeColor;
                else
                    return n.ForeColor;
            }
            else if (hotNode && tc.HotForeColor != Color.Empty)
            {
                return tc.HotForeColor;
            }
            return n.ForeColor;
        }

        private INodeController GetNodeController(INode node)
        {
            INodeController controller;
            // Returns the cached controller, which may be null, without repeating the reflection
            // lookup.
            if (controllers.TryGetValue(node, out controller))
                return controller;
            try
            {
                // Inherited attributes count; only the first one found is used, and its Type must
                // have a public parameterless constructor and implement INodeController.
                object[] attributes = node.GetType().GetCustomAttributes(typeof(NodeControllerAttribute), true);
                if (attributes != null && attributes.Length != 0)
                    controller = (INodeController)Activator.CreateInstance(((NodeControllerAttribute)attributes[0]).Type);
            }
            catch
            {
                // If creation throws, the finally block still caches the null result, so the
                // failed lookup is not retried for this node.
                return null;
            }
            finally
            {
                // Runs on every path after a cache miss, so both a successful controller and a
                // null result are stored.
                controllers.Add(node, controller);
            }
            return controller;
        }

        /// <summary>
        /// Per-call wrapper holding the tree, node, cached bounds and a GraphicsCache over the
        /// caller's Graphics; a controller draws through it, and it forwards to the outer
        /// controller's helpers.
        /// </summary>
        private class NodeGraphics : INodeGraphics, IDisposable
        {
            public NodeGraphics(NodesController controller, TreeControl tc, Node node, Graphics g, int leftOffset, int rightOffset)
            {
                Controller = controller;
                TreeControl = tc;
                Node = node;
                this.Bounds = node.Cache.Bounds;
                MaxBounds = node.Cache.MaxBounds;
                ColumnsWidths = node.Cache.ColumnsWidths;
                // SpaceBounds stays Rectangle.Empty when the node has no cached bounds yet, as
                // during a first measurement.
                if (this.Bounds != Rectangle.Empty)
                    SpaceBounds = CalcNodeSpaceBounds(TreeControl, Bounds, leftOffset, rightOffset);
                GraphicsCache = new GraphicsCache(g);
            }

            public void Dispose()
            {
                if (GraphicsCache != null)
                {
                    GraphicsCache.Dispose();
                    // Clearing the cache makes a second Dispose call do nothing.
                    GraphicsCache = null;
                }
                TreeControl = null;
                Controller = null;
            }

            public Graphics Graphics { get { return GraphicsCache.Graphics; } }
            public Rectangle Bounds { get; private set; }
            public Rectangle SpaceBounds { get; private set; }
            public Rectangle MaxBounds { get; private set; }
            public int[] ColumnsWidths { get; private set; }
            public bool IsEditorActive { get { return TreeControl.LabelEditNode == Node; } }
            public bool IsSelected { get { return Node.IsSelected; } }
            public Font Font { get { return Node.NodeFont; } }

            private NodesController Controller { get; set; }
            private TreeControl TreeControl { get; set; }
            private Node Node { get; set; }
            private GraphicsCache GraphicsCache { get; set; }

            #region INodeGraphics Members

            public void DrawImage(ref Rectangle rect)
            {
                Controller.DrawImage(TreeControl, Node, GraphicsCache.Graphics, ref rect);
            }

            public void DrawText(string text, Color foreColor, System.Drawing.Rectangle rect)
            {
                Controller.DrawText(TreeControl, Node, GraphicsCache, text, foreColor, rect);
            }

            public Color GetForeColor()
            {
                return Controller.GetForeColor(TreeControl, Node);
            }

            public void DrawFocusIndicator()
            {
                Controller.DrawFocusIndicator(TreeControl, Node, GraphicsCache.Graphics, Bounds);
            }

            public void DrawBackground(Rectangle rect)
            {
                // The rectangle's left edge is passed as the background's left position.
                Controller.DrawBackground(TreeControl, Node, GraphicsCache.Graphics, rect, rect.Left);
            }

            public Size CalcTextSize(String text, Font font, System.Drawing.StringFormat format)
            {
                SizeF size = GraphicsCache.CalcTextSize(text, Font, format, -1);
                return size.ToSize();
            }

            /// <summary>
            /// Removes the left and right offsets from the node bounds, then with ExtendToRight
            /// makes the right edge match the tree's drawing area's right edge in node space.
            /// Example: bounds 10 to 110 with the area's right at 150 widen the width by 40.
            /// </summary>
            private Rectangle CalcNodeSpaceBounds(TreeControl tc, Rectangle bounds, int leftOffset, int rightOffset)
            {
                Rectangle res = bounds;
                res.X += leftOffset;
                res.Width -= leftOffset + rightOffset;
                if (tc.ExtendToRight)
                {
                    Point p = tc.ClientToNodeSpace(new Point(tc.DrawRectangle.Right, 0));
                    if (p.X > res.Right)
                        res.Width += p.X - res.Right;
                    else
                        res.Width -= res.Right - p.X;
                }
                return res;
            }

            public void DrawCheckbox(ref Rectangle rect)
            {
                Controller.DrawCheck(TreeControl, Node, Graphics, ref rect);
            }

            #endregion
        }

        /// <summary>
        /// Gives the Draw delegate a way to call base.Draw, which cannot be called directly from an
        /// anonymous method.
        /// </summary>
        private void dr(TreeControl tc, Node n, Graphics g, Rectangle clipRectangle, int leftOffset, int rightOffset)
        {
            base.Draw(tc, n, g, clipRectangle, leftOffset, rightOffset);
        }
    }
}
