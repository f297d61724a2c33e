namespace Devart.Shell;

public enum ProductImage
{
    Icon48,
    About,
    LogoBig
}
