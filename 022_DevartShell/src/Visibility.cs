/*
 * Three-way visibility setting: Auto is 0 and the default, then Always and Never.
 */
namespace Devart.Shell;

public enum Visibility
{
    Auto,
    Always,
    Never
}
