/*
 * Pairs a set of characters with a color that TextContent paints behind matching character cells.
 */
using System.Drawing;

namespace Devart.SytaTor.DataImport
{
    struct CharInfo
    {
        public char[] Char;
        public Color Color;

        public CharInfo(char c, Color color)
            : this(new[] { c }, color)
        {
        }

        public CharInfo(char[] c, Color color)
        {
            Char = c;
            Color = color;
        }
    }
}
