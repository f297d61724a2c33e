/*
 * Adds named line styles with fore and back colors and an image index, returning an int, and
 * recolors styles by name.
 */
using System.Drawing;

namespace Devart.Shell
{
    public interface ILineStylesProvider
    {
        void SetLineStyleBackColor(string name, Color backColor);
        void SetLineStyleForeColor(string name, Color foreColor);
        int AddLineStyle(string name, Color foreColor, Color backColor, int imageIndex);
    }
}
