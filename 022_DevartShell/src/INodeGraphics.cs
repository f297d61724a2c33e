/*
 * Gives node controllers the Graphics, several bounding rectangles, column widths, font, and
 * editor-active and selected flags for one node. It also offers helpers to draw a checkbox, image,
 * text, background and focus indicator, and to measure text.
 */
using System.Drawing;

namespace Devart.Shell {
    public interface INodeGraphics {
        Graphics Graphics { get; }
        Rectangle Bounds { get; }
        Rectangle SpaceBounds { get; }
        Rectangle MaxBounds { get; }
        int[] ColumnsWidths { get; }
        Font Font { get; }
        bool IsEditorActive { get; }
        bool IsSelected { get; }

        /// <summary>
        /// DrawCheckbox and DrawImage take the rectangle by ref, so an implementation can change it
        /// for the caller.
        /// </summary>
        void DrawCheckbox(ref Rectangle rect);
        void DrawImage(ref Rectangle rect);
        void DrawText(string text, Color foreColor, Rectangle rect);
        Color GetForeColor();
        void DrawFocusIndicator();
        Size CalcTextSize(string text, Font font, StringFormat format);
        void DrawBackground(Rectangle rect);
    }

}
