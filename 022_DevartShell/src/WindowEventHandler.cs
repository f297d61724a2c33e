/*
 * Handler signature taking only the window concerned, with no sender.
 */
namespace Devart.Shell;

public delegate void WindowEventHandler(IWindow window);
