/*
 * Window visibility choices, Always 0, Layout 1 and Never 2, so the default is Always.
 */
namespace Devart.Shell;

public enum WindowVisibility
{
    Always,
    Layout,
    Never
}
