/*
 * Indent modes with explicit values: None 0, Block 1, Smart 2.
 */
namespace Devart.Shell;

public enum IndentStyle
{
    None = 0,
    Block = 1,
    Smart = 2
}
