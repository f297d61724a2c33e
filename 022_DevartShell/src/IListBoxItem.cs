/*
 * Describes list box items by text, fore color, image and overlay index. The multi-color variant
 * adds a ColorizedItem list.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell
{
    public interface IListBoxItem
    {
        Color ForeColor { get; }
        int ImageIndex { get; }
        int OverlayIndex { get; }
        string Text { get; }
    }

	public interface IListBoxMultiColorItem : IListBoxItem 
	{
		List<ColorizedItem> ColorInfo { get; }
	}
}
