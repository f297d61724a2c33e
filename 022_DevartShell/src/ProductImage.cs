namespace Devart.Shell;

public enum ProductImage
{
    Icon48,
    About,
    LogoBig,
    // Members the shell controls (024) use.
    AboutImage = About,
    ProductLogo = LogoBig,
    // Members the program (027) uses; numbered after all members above.
    Logo = 100,
    Banner
}
