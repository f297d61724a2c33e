namespace Devart.Shell;

public enum ProductImage
{
    Icon48,
    About,
    LogoBig,
    // Members the shell controls (024) use.
    AboutImage = About,
    ProductLogo = LogoBig
}
