/*
 * Describes a command backed by text-and-image items, with a selected index, highlighted item,
 * image collection and FillItems flag. AddItem's imageIndex defaults to -1.
 */
namespace Devart.Shell
{
    public interface IListCommand : ICommand
    {
        int SelectedIndex { get; set; }
        bool FillItems { get; set; }
        IListCommandItem[] Items { get; }
        string HighlightItem { get; set; }
        IImageCollection ImageList { get; set; }

        void AddItem(string text, int imageIndex = -1);

        void Clear();
    }

    public interface IListCommandItem
    {
        string Text { get; }

        int ImageIndex { get; }
    }
}
