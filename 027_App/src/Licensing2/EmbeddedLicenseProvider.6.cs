/*
 * Enforces a usage-count license and verifies license signatures. A timer callback counts ticks
 * under a shared lock, persists the count, and once the configured interval is reached marks the
 * license expired. It then saves that action to the license's source, optionally shows a message,
 * and shuts the protection runtime down. LicenseData keeps RSA key parts as LicenseBlock unsigned
 * big integers, read from XML or RSAParameters; VerifyData hashes the data, then VerifyDigest runs
 * the raw public-key operation and checks PKCS#1 v1.5 style padding around a fixed header and a
 * 16-byte digest. LicenseBlock does its arithmetic by delegating to BigMath.
 */
namespace Licensing2
{
    using App.Metadata;
    using aw;
    using Licensing.Storage;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Xml;

    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        private partial class ExpirationTask
        {
            /// <summary>
            /// Runs on each timer tick and advances the shared usage state; it does more than read
            /// it, so concurrent ticks must not interleave.
            /// </summary>
            internal void OnTimerElapsed(object c)
            {
                int num;
                string str;
                bool lockTaken = false;
                object locker = null;

                try
                {
                    // All reads and writes of state, counter and options below happen under the
                    // provider-wide SyncRoot. The finally block releases the lock only if
                    // Monitor.Enter actually took it.
                    Monitor.Enter(locker = EmbeddedLicenseProvider.SyncRoot, ref lockTaken);
                    // MinorVersion is used here as the tick count. It is pushed to the runtime and
                    // written out before the limit test, so a tick is recorded even when the
                    // process ends further down.
                    this.state.MinorVersion++;
                    HostEnvironment.ProtectionRuntime.GetCurrent().SetUsageCount(this.state.MinorVersion);
                    EmbeddedLicenseProvider.WriteState(ref this.state, this.checkType, true, null);
                    // Example with Interval 10: ticks 1 through 9 only persist the count, and the
                    // tenth tick enters the expiry path.
                    if (this.state.MinorVersion >= this.options.Interval)
                    {
                        // The counted flag makes this task add at most one hit, even though later
                        // ticks keep reaching this branch until the timer is disposed.
                        if (!this.counted)
                        {
                            this.counter.Hits++;
                            this.counted = true;
                        }
                        // With CheckHardware, expiry needs Hits to reach Limit (Limit 3 expires on
                        // the third hit). Without it, any hit at all expires.
                        if ((this.options.CheckHardware && (this.counter.Limit <= this.counter.Hits)) || (!this.options.CheckHardware && (this.counter.Hits > 0)))
                        {
                            // Perpetual licenses are marked MaintenanceExpired instead of Expired.
                            if ((this.options != null) && this.options.Perpetual)
                            {
                                HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.MaintenanceExpired);
                            }
                            else
                            {
                                HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.Expired);
                            }
                            // The chosen action is saved back to where the license came from: disk
                            // for HDD, the assembly for ExternalAssembly. Other source kinds are
                            // not saved here.
                            if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == LicenseSourceKind.HDD)
                            {
                                HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                            }
                            if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == LicenseSourceKind.ExternalAssembly)
                            {
                                HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                            }
                            // Stops further ticks once expiry has been handled.
                            this.CheckTimer.Dispose();
                            if (this.options.CheckRegistry)
                            {
                                // Because MinorVersion is at least Interval on this path, the
                                // difference is at most zero, so after clamping the remaining
                                // count is 0.
                                num = this.options.Interval - this.state.MinorVersion;
                                if (num < 0)
                                {
                                    num = 0;
                                }
                                // The Phone text is a message template whose tokens become the
                                // tick count, the interval and the remaining count.
                                str = this.options.Phone;
                                str = str.Replace(EmbeddedLicenseProvider.MessageTokens.ConfigKey25, this.state.MinorVersion.ToString());
                                str = str.Replace(EmbeddedLicenseProvider.MessageTokens.ConfigKey26, this.options.Interval.ToString());
                                str = str.Replace(EmbeddedLicenseProvider.MessageTokens.ConfigKey17, num.ToString());
                                if (this.options.CheckBios)
                                {
                                    if (EmbeddedLicenseProvider.IsInitialized)
                                    {
                                        // Schedules DelayedRestartTask.OnRestartDue with
                                        // ActiveDriveIndex as the due time and a 30000 ms period,
                                        // but only after initialization.
                                        EmbeddedLicenseProvider.DelayedRestartTask.RestartTimer = new Timer(new TimerCallback(new EmbeddedLicenseProvider.DelayedRestartTask().OnRestartDue), null, EmbeddedLicenseProvider.ActiveDriveIndex, 30000);
                                    }
                                    try
                                    {
                                        // Disables the main window before the message is shown;
                                        // any failure, such as having no window, is ignored.
                                        EmbeddedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                    catch
                                    {
                                    }
                                }
                                EmbeddedLicenseProvider.ShowMessage(str);
                            }
                            // The runtime is shut down whether or not a message was shown.
                            HostEnvironment.ProtectionRuntime.Shutdown();
                            if (this.options.CheckBios)
                            {
                                try
                                {
                                    // With CheckBios set, the process is then ended with exit code
                                    // 1; errors from the call are ignored.
                                    EmbeddedLicenseProvider.TerminateProcess(EmbeddedLicenseProvider.GetCurrentProcess(), 1);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }

        /// <summary>
        /// The attribute binds this type to EmbeddedLicenseProvider, so LicenseManager.Validate
        /// routes the check for the resolved type through that provider and throws a
        /// LicenseException when no valid license is granted.
        /// </summary>
        [LicenseProvider(typeof(EmbeddedLicenseProvider))]
        private class LicenseValidator
        {
            private void ValidateLicense()
            {
                LicenseManager.Validate(Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(33554589)));
            }
        }

        /// <summary>
        /// License object handed out by the provider; it carries the owner object and the key
        /// string, and Dispose releases nothing.
        /// </summary>
        internal class ProvidedLicense : License
        {
            private object owner;
            private string licenseKey;
            internal object context;

            public ProvidedLicense(object c, string e)
            {
                this.owner = c;
                this.licenseKey = e;
            }

            public override void Dispose()
            {
            }

            public override string LicenseKey
            {
                get
                {
                    return this.licenseKey;
                }
            }
        }

        /// <summary>
        /// RSA implementation over LicenseBlock values. Keys come from FromXmlString or
        /// ImportParameters; only the public operation is needed to verify, and the private
        /// operation requires PrivateExponent.
        /// </summary>
        internal class LicenseData : RSA
        {
            private const int FormatVersionTag = 1;
            /// <summary>
            /// Expected 18 bytes that precede the 16-byte digest in a decoded signature;
            /// VerifyDigest compares against it.
            /// </summary>
            internal static byte[] DigestInfoHeader;
            /// <summary>
            /// Key size in bytes; the default 0x100 is 256 bytes, or 2048 bits.
            /// </summary>
            internal int KeyLength;
            internal EmbeddedLicenseProvider.LicenseBlock Modulus;
            internal EmbeddedLicenseProvider.LicenseBlock PublicExponent;
            internal EmbeddedLicenseProvider.LicenseBlock PrimeP;
            internal EmbeddedLicenseProvider.LicenseBlock PrimeQ;
            internal EmbeddedLicenseProvider.LicenseBlock ExponentP;
            internal EmbeddedLicenseProvider.LicenseBlock ExponentQ;
            internal EmbeddedLicenseProvider.LicenseBlock Coefficient;
            internal EmbeddedLicenseProvider.LicenseBlock PrivateExponent;
            private const int FormatSequenceTag = 2;

            static LicenseData()
            {
                DigestInfoHeader = new byte[] { 0x30, 0x20, 0x30, 0x0c, 0x06, 0x08, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };
            }

            public LicenseData()
            {
                this.KeyLength = 0x100;
            }

            public LicenseData(int c)
            {
                // Takes bits and stores bytes, for example 1024 becomes 128; leftover bits below a
                // whole byte are dropped.
                this.KeyLength = c / 8;
            }

            /// <summary>
            /// Clears every key part first, so any element missing from the XML leaves that part
            /// null. End of input returns, end elements are consumed, and any other non-element
            /// node throws ArgumentException.
            /// </summary>
            public override void FromXmlString(string c)
            {
                StringReader input = new StringReader(c);
                XmlTextReader reader2 = new XmlTextReader(input);
                // With no resolver, the reader does not fetch external resources referenced by the
                // XML.
                reader2.XmlResolver = null;
                this.PrivateExponent = this.Coefficient = this.ExponentQ = this.ExponentP = this.PrimeQ = this.PrimeP = this.PublicExponent = this.Modulus = null;
                while (true)
                {
                    XmlNodeType type = reader2.MoveToContent();
                    switch (type)
                    {
                        case XmlNodeType.None:
                            return;

                        case XmlNodeType.Element:
                            break;

                        case XmlNodeType.EndElement:
                            reader2.ReadEndElement();
                            continue;

                        default:
                            throw new ArgumentException();
                    }
                    string name = reader2.Name;
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9088), ref this.Modulus))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9106), ref this.PublicExponent))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9126), ref this.PrimeP))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9132), ref this.PrimeQ))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9138), ref this.ExponentP))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9146), ref this.ExponentQ))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(9154), ref this.Coefficient))
                    {
                        continue;
                    }
                    if (this.TryReadBigNumber(reader2, name, StringResolver.GetString(3992), ref this.PrivateExponent))
                    {
                        continue;
                    }
                    // An element with no matching name has its text read and discarded so the loop
                    // moves past it.
                    reader2.ReadString();
                }
            }

            /// <summary>
            /// Modulus and Exponent are always converted; the private parts become null when
            /// absent, so a public-only import leaves RawPrivateOperation unusable.
            /// </summary>
            public override void ImportParameters(RSAParameters c)
            {
                this.Modulus = new EmbeddedLicenseProvider.LicenseBlock(c.Modulus);
                this.PublicExponent = new EmbeddedLicenseProvider.LicenseBlock(c.Exponent);
                this.PrimeP = !ReferenceEquals(c.P, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.P) : null;
                this.PrimeQ = !ReferenceEquals(c.Q, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.Q) : null;
                this.ExponentP = !ReferenceEquals(c.DP, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.DP) : null;
                this.ExponentQ = !ReferenceEquals(c.DQ, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.DQ) : null;
                this.Coefficient = !ReferenceEquals(c.InverseQ, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.InverseQ) : null;
                this.PrivateExponent = !ReferenceEquals(c.D, null) ? new EmbeddedLicenseProvider.LicenseBlock(c.D) : null;
            }

            /// <summary>
            /// When c is true, every private part must be present, because each is converted
            /// without a null check.
            /// </summary>
            public override RSAParameters ExportParameters(bool c)
            {
                RSAParameters parameters = new RSAParameters();
                parameters.Modulus = this.Modulus.ToByteArray();
                parameters.Exponent = this.PublicExponent.ToByteArray();
                if (c)
                {
                    parameters.P = this.PrimeP.ToByteArray();
                    parameters.Q = this.PrimeQ.ToByteArray();
                    parameters.DP = this.ExponentP.ToByteArray();
                    parameters.DQ = this.ExponentQ.ToByteArray();
                    parameters.InverseQ = this.Coefficient.ToByteArray();
                    parameters.D = this.PrivateExponent.ToByteArray();
                }
                return parameters;
            }

            /// <summary>
            /// Computes c^e mod n. Input must be exactly KeyLength bytes and, read as a big-endian
            /// number, below the modulus. The result is left-padded back to KeyLength, so a
            /// 127-byte result for a 128-byte key gains one leading zero.
            /// </summary>
            public byte[] RawPublicOperation(byte[] c)
            {
                if (c.Length != this.KeyLength)
                {
                    throw new ArgumentException(StringResolver.GetString(9174));
                }
                if (ReferenceEquals(this.Modulus, null))
                {
                    throw new ArgumentException(StringResolver.GetString(9246));
                }
                EmbeddedLicenseProvider.LicenseBlock y = new EmbeddedLicenseProvider.LicenseBlock(c);
                if (y >= this.Modulus)
                {
                    throw new ArgumentException(StringResolver.GetString(9272));
                }
                y = y.ModPow(this.PublicExponent, this.Modulus);
                byte[] buffer = y.ToByteArray();
                return this.PadLeft(buffer, this.KeyLength);
            }

            /// <summary>
            /// Same checks and padding as the public operation, but raises to PrivateExponent.
            /// </summary>
            public byte[] RawPrivateOperation(byte[] c)
            {
                if (c.Length != this.KeyLength)
                {
                    throw new ArgumentException(StringResolver.GetString(9174));
                }
                if (ReferenceEquals(this.PrivateExponent, null))
                {
                    throw new ArgumentException(StringResolver.GetString(9318));
                }
                EmbeddedLicenseProvider.LicenseBlock y = new EmbeddedLicenseProvider.LicenseBlock(c);
                if (y >= this.Modulus)
                {
                    throw new ArgumentException(StringResolver.GetString(9272));
                }
                y = y.ModPow(this.PrivateExponent, this.Modulus);
                byte[] buffer = y.ToByteArray();
                return this.PadLeft(buffer, this.KeyLength);
            }

            /// <summary>
            /// c is the expected digest and e the signature. The decoded block must be 00 01, then
            /// FF bytes, then a 00 separator, then exactly 0x22 (34) bytes: the 18-byte header and
            /// the 16-byte digest. For a 128-byte key the separator must sit at index 93, leaving
            /// FF bytes at indexes 2 through 92.
            /// </summary>
            public bool VerifyDigest(byte[] c, byte[] e)
            {
                int length = e.Length;
                if (length != this.KeyLength)
                {
                    return false;
                }
                byte[] y = this.RawPublicOperation(e);
                if ((y[0] != 0) || (y[1] != 1))
                {
                    return false;
                }
                int num2 = y.Length;
                // Any byte other than FF or 00 before the separator rejects the block, and no
                // separator at all falls through to false.
                for (int i = 2; i < (num2 - 1); i++)
                {
                    byte num4 = y[i];
                    if (num4 == 0)
                    {
                        i++;
                        int num5 = num2 - i;
                        if (num5 != 0x22)
                        {
                            return false;
                        }
                        // The byte 13 positions into the trailer must be 5; it is then set to 0 in
                        // the local decoded copy so the header comparison sees 0 there.
                        if (y[i + 13] != 5)
                        {
                            return false;
                        }
                        y[i + 13] = 0;
                        if (!this.BytesEqual(y, i, DigestInfoHeader, 0, 0x12))
                        {
                            return false;
                        }
                        return this.BytesEqual(y, i + 0x12, c, 0, 0x10);
                    }
                    if (num4 != 0xff)
                    {
                        return false;
                    }
                }
                return false;
            }

            /// <summary>
            /// Hashes the data with StringResolver.ComputeHash, then checks the signature against
            /// that digest.
            /// </summary>
            public bool VerifyHash(byte[] c, byte[] e)
            {
                byte[] x = StringResolver.ComputeHash(c);
                return this.VerifyDigest(x, e);
            }

            public bool VerifyData(byte[] c, byte[] e)
            {
                return this.VerifyHash(c, e);
            }

            /// <summary>
            /// Raw RSA with no padding, in both directions.
            /// </summary>
            public override byte[] EncryptValue(byte[] c)
            {
                return this.RawPublicOperation(c);
            }

            public override byte[] DecryptValue(byte[] c)
            {
                return this.RawPrivateOperation(c);
            }

            /// <summary>
            /// Drops references to all key parts, after which the operations throw.
            /// </summary>
            protected override void Dispose(bool c)
            {
                this.PrivateExponent = this.Coefficient = this.ExponentQ = this.ExponentP = this.PrimeQ = this.PrimeP = this.PublicExponent = this.Modulus = null;
            }

            /// <summary>
            /// Compares t bytes starting at offsets e and o; indexes outside either array throw.
            /// </summary>
            private bool BytesEqual(byte[] c, int e, byte[] o, int s, int t)
            {
                for (int i = 0; i < t; i++)
                {
                    if (c[i + e] != o[i + s])
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Leaves input that is already long enough unchanged and untruncated; otherwise copies
            /// it to the right end of a zero-filled array of length e.
            /// </summary>
            internal byte[] PadLeft(byte[] c, int e)
            {
                int length = c.Length;
                if (length >= e)
                {
                    return c;
                }
                byte[] buffer = new byte[e];
                int num2 = e - length;
                for (int i = 0; i < num2; i++)
                {
                    buffer[i] = 0;
                }
                Array.Copy(c, 0, buffer, num2, length);
                return buffer;
            }

            /// <summary>
            /// Matches the element name case-insensitively. On a match it base64-decodes the
            /// element text as a big-endian number into s; invalid base64 throws FormatException.
            /// </summary>
            private bool TryReadBigNumber(XmlReader c, string e, string o, ref EmbeddedLicenseProvider.LicenseBlock s)
            {
                if (string.Compare(e, o, true) != 0)
                {
                    return false;
                }
                string s2 = c.ReadString();
                byte[] buffer = Convert.FromBase64String(s2);
                EmbeddedLicenseProvider.LicenseBlock nop = new EmbeddedLicenseProvider.LicenseBlock(buffer);
                s = nop;
                return true;
            }

            public override int KeySize
            {
                get
                {
                    return (this.KeyLength * 8);
                }
                // The key size is fixed at construction; setting it always throws.
                set
                {
                    throw new ArgumentException();
                }
            }

            public override string KeyExchangeAlgorithm
            {
                get
                {
                    return StringResolver.GetString(9360);
                }
            }

            public override string SignatureAlgorithm
            {
                get
                {
                    return StringResolver.GetString(9394);
                }
            }
        }

        internal partial class LicenseBlock
        {
            private uint[] words;
            private uint length;

            /// <summary>
            /// Allocates e zero words and reports length e without normalizing; multiplication uses
            /// this to hold its result.
            /// </summary>
            public LicenseBlock(CompareResult c, uint e)
            {
                this.length = 1;
                this.words = new uint[e];
                this.length = e;
            }

            public LicenseBlock(LicenseBlock c)
            {
                this.length = 1;
                this.words = (uint[]) c.words.Clone();
                this.length = c.length;
            }

            /// <summary>
            /// Copies into an array of capacity e, which must be at least c.length.
            /// </summary>
            public LicenseBlock(LicenseBlock c, uint e)
            {
                this.length = 1;
                this.words = new uint[e];
                for (uint i = 0; i < c.length; i++)
                {
                    this.words[i] = c.words[i];
                }
                this.length = c.length;
            }

            /// <summary>
            /// Reads big-endian bytes from the end in groups of four, and puts a leading group of 1
            /// to 3 bytes in the top word. Bytes 01 02 03 04 05 give words[0] = 0x02030405 and
            /// words[1] = 0x01.
            /// </summary>
            public LicenseBlock(byte[] c)
            {
                this.length = 1;
                this.length = (uint) (c.Length >> 2);
                int num = c.Length & 3;
                if (num != 0)
                {
                    this.length++;
                }
                this.words = new uint[this.length];
                int num2 = c.Length - 1;
                int index = 0;
                while (num2 >= 3)
                {
                    this.words[index] = (uint) (c[num2 - 3] << 0x18);
                    this.words[index] |= (uint) (c[num2 - 2] << 0x10);
                    this.words[index] |= (uint) (c[num2 - 1] << 8);
                    this.words[index] |= c[num2];
                    num2 -= 4;
                    index++;
                }
                switch (num)
                {
                    case 1:
                        this.words[this.length - 1] = c[0];
                        break;

                    case 2:
                        this.words[this.length - 1] = (uint) (c[0] << 8);
                        this.words[this.length - 1] |= c[1];
                        break;

                    case 3:
                        this.words[this.length - 1] = (uint) (c[0] << 0x10);
                        this.words[this.length - 1] |= (uint) (c[1] << 8);
                        this.words[this.length - 1] |= c[2];
                        break;
                }
                this.Normalize();
            }

            public LicenseBlock(uint c)
            {
                this.length = 1;
                uint[] numArray1 = new uint[1];
                numArray1[0] = c;
                this.words = numArray1;
            }

            /// <summary>
            /// Splits into low and high words; Normalize trims to length 1 when the high word is
            /// zero.
            /// </summary>
            public LicenseBlock(ulong c)
            {
                this.length = 1;
                uint[] numArray1 = new uint[2];
                numArray1[0] = (uint) c;
                numArray1[1] = (uint) (c >> 0x20);
                this.words = numArray1;
                this.length = 2;
                this.Normalize();
            }

            public static implicit operator EmbeddedLicenseProvider.LicenseBlock(int c)
            {
                // Negative values cannot be represented and are rejected.
                if (c < 0)
                {
                    throw new ArgumentOutOfRangeException(StringResolver.GetString(9482));
                }
                return new LicenseBlock((uint) c);
            }

            public static implicit operator EmbeddedLicenseProvider.LicenseBlock(uint c)
            {
                return new LicenseBlock(c);
            }

            public static implicit operator EmbeddedLicenseProvider.LicenseBlock(ulong c)
            {
                return new LicenseBlock(c);
            }

            public static LicenseBlock operator <<(LicenseBlock c, int e)
            {
                return BigMath.ShiftLeft(c, e);
            }

            public static LicenseBlock operator >>(LicenseBlock c, int e)
            {
                return BigMath.ShiftRight(c, e);
            }

            public static LicenseBlock operator %(LicenseBlock c, LicenseBlock e)
            {
                return BigMath.DivRem(c, e)[1];
            }

            public static int operator %(LicenseBlock c, int e)
            {
                // A negative divisor gives the negated remainder by its magnitude: 17 % -5 is -2.
                if (e > 0)
                {
                    return (int) BigMath.ModUInt(c, (uint) e);
                }
                return -((int) BigMath.ModUInt(c, (uint) -e));
            }

            public static uint operator %(LicenseBlock c, uint e)
            {
                return BigMath.ModUInt(c, e);
            }

            public static LicenseBlock operator *(LicenseBlock c, LicenseBlock e)
            {
                // Zero short-circuits. Otherwise the result gets c.length + e.length words (2 and
                // 3 give 5) and is normalized afterwards.
                if ((c == 0) || (e == 0))
                {
                    return (LicenseBlock) 0;
                }
                if (c.words.Length < c.length)
                {
                    throw new IndexOutOfRangeException(StringResolver.GetString(9496));
                }
                if (e.words.Length < e.length)
                {
                    throw new IndexOutOfRangeException(StringResolver.GetString(9532));
                }
                LicenseBlock y = new LicenseBlock(CompareResult.Greater, c.length + e.length);
                BigMath.MultiplyWords(c.words, 0, c.length, e.words, 0, e.length, y.words, 0);
                y.Normalize();
                return y;
            }

            public static LicenseBlock operator *(LicenseBlock c, int e)
            {
                // Negative factors throw; factor 1 returns a copy, so the result never shares
                // words with the operand.
                if (e < 0)
                {
                    throw new ArithmeticException();
                }
                if (e == 0)
                {
                    return (LicenseBlock) 0;
                }
                if (e == 1)
                {
                    return new LicenseBlock(c);
                }
                return BigMath.MultiplyUInt(c, (uint) e);
            }

            public static LicenseBlock operator +(LicenseBlock c, LicenseBlock e)
            {
                // A zero operand yields a copy of the other, again so results never alias an
                // input's word array.
                if (c == 0)
                {
                    return new LicenseBlock(e);
                }
                if (e == 0)
                {
                    return new LicenseBlock(c);
                }
                return BigMath.Add(c, e);
            }

            public static LicenseBlock operator /(LicenseBlock c, int e)
            {
                // Only positive divisors are allowed; zero or negative throws ArithmeticException.
                if (e > 0)
                {
                    return BigMath.DivideUInt(c, (uint) e);
                }
                throw new ArithmeticException();
            }

            public static LicenseBlock operator /(LicenseBlock c, LicenseBlock e)
            {
                return BigMath.DivRem(c, e)[0];
            }

            public static LicenseBlock operator -(LicenseBlock c, LicenseBlock e)
            {
                // The type is unsigned: a result below zero throws, including when c is zero and e
                // is not.
                if (e == 0)
                {
                    return new LicenseBlock(c);
                }
                if (c == 0)
                {
                    throw new ArithmeticException();
                }
                switch (BigMath.Compare(c, e))
                {
                    case CompareResult.Equal:
                        return (LicenseBlock) 0;

                    case CompareResult.Greater:
                        return BigMath.Subtract(c, e);

                    case CompareResult.Less:
                        throw new ArithmeticException();
                }
                throw new Exception();
            }

            public static bool operator ==(LicenseBlock c, uint e)
            {
                // Normalizes c in place before comparing with a single word.
                if (c.length != 1)
                {
                    c.Normalize();
                }
                return ((c.length == 1) && (c.words[0] == e));
            }

            public static bool operator ==(LicenseBlock c, LicenseBlock e)
            {
                if ((object) c == (object) e)
                {
                    return true;
                }
                if ((null == c) || (null == e))
                {
                    return false;
                }
                return (BigMath.Compare(c, e) == CompareResult.Equal);
            }

            public static bool operator >(LicenseBlock c, LicenseBlock e)
            {
                return ((int) BigMath.Compare(c, e)) > 0;
            }

            public static bool operator >=(LicenseBlock c, LicenseBlock e)
            {
                return ((int) BigMath.Compare(c, e)) >= 0;
            }

            public static bool operator !=(LicenseBlock c, uint e)
            {
                if (c.length != 1)
                {
                    c.Normalize();
                }
                return ((c.length != 1) || (c.words[0] != e));
            }

            public static bool operator !=(LicenseBlock c, LicenseBlock e)
            {
                if ((object) c == (object) e)
                {
                    return false;
                }
                if ((null == c) || (null == e))
                {
                    return true;
                }
                return (BigMath.Compare(c, e) != CompareResult.Equal);
            }

            public static bool operator <(LicenseBlock c, LicenseBlock e)
            {
                return ((int) BigMath.Compare(c, e)) < 0;
            }

            public static bool operator <=(LicenseBlock c, LicenseBlock e)
            {
                return ((int) BigMath.Compare(c, e)) <= 0;
            }

            /// <summary>
            /// Normalizes, then counts the significant bits of the top word plus 32 for each lower
            /// word. A top word of 5 with length 2 gives 3 + 32 = 35; zero gives 0.
            /// </summary>
            public int BitLength()
            {
                this.Normalize();
                uint num = this.words[this.length - 1];
                uint num2 = 0x80000000;
                uint num3 = 0x20;
                while ((num3 > 0) && ((num & num2) == 0))
                {
                    num3--;
                    num2 = num2 >> 1;
                }
                num3 += (this.length - 1) << 5;
                return (int) num3;
            }

            public bool TestBit(int c)
            {
                if (c < 0)
                {
                    throw new IndexOutOfRangeException(StringResolver.GetString(9568));
                }
                // Bit c lives in word c >> 5 at position c & 31, so bit 37 is bit 5 of word 1. An
                // index past the array throws.
                uint num = (uint) (c >> 5);
                byte num2 = (byte) (c & 0x1f);
                uint num3 = ((uint) 1) << num2;
                return ((this.words[num] | num3) == this.words[num]);
            }

            /// <summary>
            /// Minimal big-endian bytes, with no extra leading zero added when the top bit is set;
            /// zero becomes a single 0 byte. A 35-bit value needs 5 bytes, so the top word
            /// contributes 5 &amp; 3 = 1 byte and each lower word contributes 4.
            /// </summary>
            public byte[] ToByteArrayCore()
            {
                if (this == 0)
                {
                    return new byte[1];
                }
                int num = this.BitLength();
                int num2 = num >> 3;
                if ((num & 7) != 0)
                {
                    num2++;
                }
                byte[] buffer = new byte[num2];
                int num3 = num2 & 3;
                if (num3 == 0)
                {
                    num3 = 4;
                }
                int index = 0;
                for (int i = ((int) this.length) - 1; i >= 0; i--)
                {
                    uint num6 = this.words[i];
                    for (int j = num3 - 1; j >= 0; j--)
                    {
                        buffer[index + j] = (byte) (num6 & 0xff);
                        num6 = num6 >> 8;
                    }
                    index += num3;
                    num3 = 4;
                }
                return buffer;
            }

            public byte[] ToByteArray()
            {
                return this.ToByteArrayCore();
            }

            public CompareResult CompareTo(LicenseBlock c)
            {
                return BigMath.Compare(this, c);
            }

            /// <summary>
            /// Drops high zero words but keeps length at least 1, so zero is length 1 with words[0]
            /// equal to 0.
            /// </summary>
            private void Normalize()
            {
                while ((this.length > 0) && (this.words[this.length - 1] == 0))
                {
                    this.length--;
                }
                if (this.length == 0)
                {
                    this.length = 1;
                }
            }
        }
    }
}
