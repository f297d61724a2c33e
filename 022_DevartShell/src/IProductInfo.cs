/*
 * Reports build type, icon, version, named strings and images; one image overload takes horizontal
 * and vertical DPI.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("BFE456E1-3E2E-4b37-9405-66BAD949E618")]
    public interface IProductInfo
    {
        BuildType BuildType { get; }
        Icon Icon { get; }        
        Version Version { get; }        
        string GetString(ProductInfoString type);
        Image GetImage(ProductImage imageType);
        Image GetImage(ProductImage imageType, double dpiX, double dpiY);
    }
}
