/*
 * Pairs a rectangle of grid cells with a back color under a string key; PreviewGridView reads X as
 * a column index and Y as a row handle.
 */
using System.Drawing;

namespace DataImportWizards
{
    internal struct ColorRange
    {
        public Rectangle Bounds;
        public Color Color;
        public string Key;

        public ColorRange(Rectangle rect, Color color, string name)
        {
            Bounds = rect;
            Color = color;
            Key = name;
        }
    }
}
