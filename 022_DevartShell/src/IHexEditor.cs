/*
 * Exposes a hex editor's untyped data, offset, modified and empty flags, and a TextChanged event.
 */
using System;

namespace Devart.Shell
{
    public interface IHexEditor
    {
        bool Modified { get; set; }
        bool IsEmpty { get; }
        int Offset { get; set; }
        object Data { get; set; }

        event EventHandler<TextChangedEventArgs> TextChanged;
    }
}
