/*
 * Names the sources a license can come from, numbered 0, 1 and 2, since only Inbuilt sets its
 * value.
 */
using System.Reflection;

namespace Licensing.Storage
{
    internal enum LicenseSourceKind
    {
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt = 0,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD
    }
}
