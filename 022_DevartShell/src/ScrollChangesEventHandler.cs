/*
 * Handler signature given a text editor and a flag that is true for the vertical direction.
 */
namespace Devart.Shell;

public delegate void ScrollChangesEventHandler(ITextEditor editor, bool vertical);
