/*
 * Checks a license blob against a key that is decrypted once from an embedded resource and cached
 * in LicenseCache. On first use the resource is decrypted in CBC mode and split into blocks in a
 * fixed order: the modulus, the public exponent, and then, if enough bytes remain, six more parts.
 * The license is then split into a length-prefixed signature and its content, and both are passed
 * to VerifySignature with the cached key. Any exception makes the result false.
 */
using System;
using System.IO;
using System.Web;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using App.Metadata;
using aw;

namespace Licensing2
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        internal partial class LicenseLoader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ValidateLicense(byte[] license)
            {
                try
                {
                    // Errors while building the key are swallowed so the license checks still run,
                    // in which case LicenseCache may be null or only partly filled.
                    try
                    {
                        // The resource is decrypted only on the first call; later calls reuse
                        // LicenseCache.
                        if (LicenseCache == null)
                        {
                            BinaryReader reader = new BinaryReader(Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(33554583)).Assembly.GetManifestResourceStream(FeatureFlags.GetString(6606)));
                            reader.BaseStream.Position = 0L;
                            byte[] encrypted = reader.ReadBytes((int)reader.BaseStream.Length);

                            // placeholder key material
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];

                            SymmetricAlgorithm algorithm = FeatureFlags.CreateSymmetricAlgorithm();
                            algorithm.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                            MemoryStream output = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(encrypted, 0, encrypted.Length);
                            // FlushFinalBlock must run before ToArray, or the last decrypted block
                            // never reaches the output.
                            cryptoStream.FlushFinalBlock();
                            byte[] data = output.ToArray();
                            output.Close();
                            cryptoStream.Close();
                            reader.Close();

                            LicenseCache = new LicenseData(1024);
                            int position = 0;
                            // Each ReadBlock call advances position, so the order of these
                            // assignments must match the layout of the decrypted data.
                            LicenseCache.Modulus = new LicenseBlock(ReadBlock(ref position, data));
                            LicenseCache.PublicExponent = new LicenseBlock(ReadBlock(ref position, data));
                            // The six remaining parts are read only when at least two bytes
                            // remain; otherwise the cache holds just the modulus and exponent.
                            if (position < data.Length - 1)
                            {
                                LicenseCache.PrimeP = new LicenseBlock(ReadBlock(ref position, data));
                                LicenseCache.PrimeQ = new LicenseBlock(ReadBlock(ref position, data));
                                LicenseCache.ExponentP = new LicenseBlock(ReadBlock(ref position, data));
                                LicenseCache.ExponentQ = new LicenseBlock(ReadBlock(ref position, data));
                                LicenseCache.Coefficient = new LicenseBlock(ReadBlock(ref position, data));
                                LicenseCache.PrivateExponent = new LicenseBlock(ReadBlock(ref position, data));
                            }
                        }
                    }
                    catch
                    {
                    }

                    if (license == null)
                    {
                        return false;
                    }

                    MemoryStream stream = new MemoryStream(license);
                    BinaryReader licenseReader = new BinaryReader(stream);
                    stream.Position = 0L;
                    // The layout is a 4-byte little-endian length n, then n signature bytes, then
                    // the content. For example, a 100-byte license with n = 64 leaves 100 - 4 - 64
                    // = 32 content bytes.
                    byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
                    byte[] content = licenseReader.ReadBytes((int)(stream.Length - 4L - signature.Length));
                    licenseReader.Close();

                    return VerifySignature(LicenseCache, content, signature);
                }
                catch
                {
                    // Any exception during parsing or verification, such as a negative content
                    // length, makes the check fail.
                    return false;
                }
            }
        }
    }
}
