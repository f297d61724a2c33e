/*
 * Customizes node painting and measurement. Draw receives the default drawing as an Action, and
 * MeasureSize receives the default size.
 */
using System;
using System.Drawing;

namespace Devart.Shell {
    public interface INodeController {
        void Draw(INode n, INodeGraphics graphics, Action baseMethod);
        Size MeasureSize(INode n, INodeGraphics graphics, Size baseResult);
        int[] MeasureColumns(INode n, INodeGraphics graphics, Size nodeSize);
    }
}
