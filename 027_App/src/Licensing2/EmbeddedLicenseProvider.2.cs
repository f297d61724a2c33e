/*
 * Derives hardware-bound identifiers and formatted license keys, and provides file and signature
 * helpers for the license provider. ComputeMachineKey picks a machine id from CachedMachineId or a
 * chain of WMI lookups, adds a fixed suffix and an optional KeyPrefix, and runs the result through
 * EncryptString and a hex-formatting step. BuildLicenseKey runs the same pipeline on a fixed
 * string and, when asked, refreshes ClientName and LastLicenseKey first. GetBiosSerial,
 * GetProductUuid, GetDiskSerial and GetPrimaryMacAddress each cache their result in a static
 * field. Once their static bool flag is set, they return that field without querying again.
 * GetPrimaryMacAddress also fills FeatureTable with short hashes of the Ethernet addresses it
 * sees, which IsKnownMacHash then checks.
 */
namespace Licensing2 {
    using System;
    using aw;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    
    internal partial class EmbeddedLicenseProvider : LicenseProvider {
        /// <summary>
        /// Encrypts the UTF-16 bytes of text with the cipher from aw.FeatureFlags.CreateCipher in
        /// CBC mode, using the key and IV arrays declared below, and returns the ciphertext as
        /// Base64. Each call builds a new cipher and new streams, so no state is kept between
        /// calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string EncryptString(string text) {
            // placeholder key material
            Byte[] key = new byte[32];
            Byte[] iv = new byte[16];
            SymmetricAlgorithm provider;
            ICryptoTransform enc;
            MemoryStream ms;
            CryptoStream cs;
            Byte[] data = Encoding.Unicode.GetBytes(text);
            provider = aw.FeatureFlags.CreateCipher();
            provider.Mode = CipherMode.CBC;
            enc = provider.CreateEncryptor(key, iv);
            ms = new MemoryStream();
            cs = new CryptoStream(ms, enc, CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            // The final block is written only on FlushFinalBlock, so this must run before
            // ms.ToArray or the last block of ciphertext would be missing from the result.
            cs.FlushFinalBlock();
            Byte[] encoded = ms.ToArray();
            ms.Close();
            cs.Close();
            return Convert.ToBase64String(encoded);
        }

        /// <summary>
        /// Produces a grouped hex key from the fixed string GetString(1616) with the same
        /// encrypt-and-format steps as ComputeMachineKey. With updateCache true it first recomputes
        /// ClientName, applies KeyPrefix and stores the result in LastLicenseKey. With false it
        /// ignores KeyPrefix and changes no static state.
        /// </summary>
        internal static string BuildLicenseKey(bool updateCache) {
            if (updateCache) {
                // Called for its side effect on ClientName; the returned machine key is not used
                // here.
                ComputeMachineKey();
            }

            string key = aw.FeatureFlags.GetString(1616);
            if (updateCache && KeyPrefix.Length > 0) {
                key = KeyPrefix + key;
            }

            key = EncryptString(key);
            // The Base64 text is ASCII, so its little-endian UTF-16 bytes alternate character code
            // and zero. The first 16 bytes therefore cover the first 8 Base64 characters, and
            // every byte at an odd index is 0.
            Byte[] bytes = Encoding.Unicode.GetBytes(key);
            key = "";
            // Indexes 0 to 15 must exist, so the Base64 text needs at least 8 characters or this
            // loop throws.
            for (int i = 0; i < 16; i++) {
                key = key + bytes[i].ToString(aw.FeatureFlags.GetString(1578));
            }

            key = aw.FeatureFlags.GetString(1700) + key + aw.FeatureFlags.GetString(1706);
            // Each Insert counts positions in the string as already lengthened by earlier inserts,
            // so the ascending order 9, 14, 19, 24 matters. The string must have at least 24
            // characters before the last insert or Insert throws.
            key = key.Insert(9, aw.FeatureFlags.GetString(60));
            key = key.Insert(14, aw.FeatureFlags.GetString(60));
            key = key.Insert(19, aw.FeatureFlags.GetString(60));
            key = key.Insert(24, aw.FeatureFlags.GetString(60));
            if (updateCache) {
                LastLicenseKey = key;
            }

            return key;
        }

        /// <summary>
        /// Builds the machine key, stores it in ClientName and also returns it. The source id is
        /// CachedMachineId when it has at least 29 characters. Otherwise it is the first of
        /// GetProductUuid, GetAlternateMachineId and GetBiosSerial that does not throw, or "" if
        /// all three throw.
        /// </summary>
        internal static string ComputeMachineKey() {
            ClientName = "";
            if (CachedMachineId != null && CachedMachineId.Length >= 29) {
                ClientName = CachedMachineId;
            }
            else {
                // A fallback runs only when the previous lookup throws; an empty string returned
                // without an exception is used as is.
                try {
                    ClientName = GetProductUuid();
                }
                catch {
                    try {
                        ClientName = GetAlternateMachineId();
                    }
                    catch {
                        try {
                            ClientName = GetBiosSerial();
                        }
                        catch {
                            ClientName = "";
                        }
                    }
                }
            }

            // An empty id still gets the suffix and optional KeyPrefix and goes through the same
            // encryption and formatting.
            ClientName = ClientName + aw.FeatureFlags.GetString(1712);
            if (KeyPrefix.Length > 0) {
                ClientName = KeyPrefix + ClientName;
            }

            // Same encrypt, take-16-UTF-16-bytes, hex-format, wrap and insert steps as
            // BuildLicenseKey, so both keys share one layout.
            ClientName = EncryptString(ClientName);
            Byte[] bytes = Encoding.Unicode.GetBytes(ClientName);
            ClientName = "";
            for (int i = 0; i < 16; i++) {
                ClientName = ClientName + bytes[i].ToString(aw.FeatureFlags.GetString(1578));
            }

            ClientName = aw.FeatureFlags.GetString(1700) + ClientName + aw.FeatureFlags.GetString(1706);
            ClientName = ClientName.Insert(9, aw.FeatureFlags.GetString(60));
            ClientName = ClientName.Insert(14, aw.FeatureFlags.GetString(60));
            ClientName = ClientName.Insert(19, aw.FeatureFlags.GetString(60));
            ClientName = ClientName.Insert(24, aw.FeatureFlags.GetString(60));

            return ClientName;
        }

        /// <summary>
        /// Returns the byte count from WriteAsciiFile, 33 when WriteFile reports failure, or 0 when
        /// any exception is thrown.
        /// </summary>
        internal static uint TryWriteAsciiFile(string directory, string fileName, string content) {
            try {
                uint written = WriteAsciiFile(content, directory, fileName);
                return written;
            }
            catch {
                return 0;
            }
        }

        /// <summary>
        /// Returns "" for any exception, including the one ReadAsciiFile throws when the file
        /// cannot be opened.
        /// </summary>
        internal static string TryReadAsciiFile(string directory, string fileName) {
            try {
                string content = ReadAsciiFile(directory, fileName);
                return content;
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// No exception handling here, so errors from the LicenseData constructor or FromXmlString
        /// reach the caller.
        /// </summary>
        internal static LicenseData LoadVerifier(string xml, int keySize) {
            LicenseData verifier = new LicenseData(keySize);
            verifier.FromXmlString(xml);
            return verifier;
        }

        /// <summary>
        /// Returns the result of LicenseData.VerifyData unchanged.
        /// </summary>
        internal static bool VerifySignature(LicenseData verifier, Byte[] data, Byte[] signature) {
            return verifier.VerifyData(data, signature);
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop keeps reading until remaining
        /// reaches zero. For example, a 10-byte file read as 6 then 4 bytes ends with offset 10 and
        /// remaining 0.
        /// </summary>
        internal static Byte[] ReadAllBytes(string path) {
            Byte[] buffer;
            // FileShare.Read lets others open the file for reading while it is read, but not for
            // writing.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                int offset = 0;
                Int64 length = stream.Length;
                int remaining = (int)length;
                buffer = new byte[remaining];
                while (remaining > 0) {
                    int read = stream.Read(buffer, offset, remaining);
                    offset = offset + read;
                    remaining = remaining - read;
                }
            }

            return buffer;
        }

        public static void WriteAllBytes(string path, Byte[] data) {
            // FileMode.Create replaces any existing file, so afterwards the file holds exactly
            // data.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Joins directory, the separator GetString(1796) and fileName, and opens the file through
        /// Win32 CreateFile with GENERIC_READ, FILE_SHARE_READ and OPEN_EXISTING. It reads
        /// GetFileSize bytes and decodes them as ASCII, where bytes above 127 become '?'. A handle
        /// equal to uint.MaxValue counts as failure and leads to an exception whose message is the
        /// directory.
        /// </summary>
        private static string ReadAsciiFile(string directory, string fileName) {
            uint handle = CreateFile((directory + aw.FeatureFlags.GetString(1796)) + fileName, 2147483648U, 1, IntPtr.Zero, 3U, 0, IntPtr.Zero);
            if (handle != uint.MaxValue) {
                uint size = GetFileSize(handle, IntPtr.Zero);
                Byte[] buffer = new byte[(long)size];
                uint read = 0;
                ReadFile(handle, buffer, size, ref read, IntPtr.Zero);
                // The handle is closed before decoding, so it is released on the success path.
                CloseHandle(handle);
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }

            throw new Exception(directory);
        }

        /// <summary>
        /// Encodes content as ASCII, so characters outside ASCII are written as '?'. It writes
        /// through CreateFile with GENERIC_WRITE, FILE_SHARE_WRITE and CREATE_ALWAYS, which
        /// replaces any existing file. Returns the byte count WriteFile reports, or 33 if WriteFile
        /// returns false.
        /// </summary>
        private static uint WriteAsciiFile(string content, string directory, string fileName) {
            uint written = 0;
            Byte[] buffer = Encoding.ASCII.GetBytes(content);
            uint handle = CreateFile((directory + aw.FeatureFlags.GetString(1796)) + fileName, 1073741824U, 2, IntPtr.Zero, 2U, 0, IntPtr.Zero);
            bool success = WriteFile(handle, buffer, (uint)buffer.Length, ref written, IntPtr.Zero);
            CloseHandle(handle);
            if (!success) {
                return 33;
            }

            return written;
        }

        /// <summary>
        /// Runs its lookup only while ServerSynced is false and caches the result in
        /// CachedBiosSerial. It keeps the first non-empty value of property GetString(1884) from
        /// the results of query GetString(1802). If that query throws, it reads the same property
        /// from the instances of class GetString(1910).
        /// </summary>
        private static string GetBiosSerial() {
            if (!ServerSynced) {
                try {
                    string serial = string.Empty;
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(aw.FeatureFlags.GetString(1802));
                    ManagementObjectCollection results = searcher.Get();
                    foreach (ManagementObject item in results.OfType<ManagementObject>()) {
                        if (serial == string.Empty) {
                            try {
                                // A missing property makes ToString throw; the empty catch skips
                                // that object and moves on to the next.
                                serial = item[aw.FeatureFlags.GetString(1884)].ToString();
                                if (serial.Length == 0) {
                                    serial = string.Empty;
                                }
                                else {
                                    break;
                                }
                            }
                            catch {
                            }
                        }
                    }

                    // If no object had a non-empty value, this stores string.Empty.
                    CachedBiosSerial = serial;
                }
                catch {
                    try {
                        string fallbackSerial = string.Empty;
                        ManagementClass managementClass = new ManagementClass(aw.FeatureFlags.GetString(1910));
                        ManagementObjectCollection instances = managementClass.GetInstances();
                        foreach (ManagementObject instance in instances) {
                            if (fallbackSerial == string.Empty) {
                                try {
                                    fallbackSerial = instance.Properties[aw.FeatureFlags.GetString(1884)].Value.ToString();
                                    if (fallbackSerial.Length == 0) {
                                        fallbackSerial = string.Empty;
                                    }
                                    else {
                                        break;
                                    }
                                }
                                catch {
                                }
                            }
                        }

                        CachedBiosSerial = fallbackSerial;
                    }
                    catch {
                    }
                }

                // Set even when both lookups failed, so a failed lookup is not retried and later
                // calls return whatever CachedBiosSerial holds.
                ServerSynced = true;
            }

            if (CachedBiosSerial == string.Empty) {
                CachedBiosSerial = "";
            }

            return CachedBiosSerial;
        }

        /// <summary>
        /// ProxyEnabled is set before the query, so the lookup runs once even if it throws. The
        /// cached value joins three properties of class GetString(1944), each taken from the first
        /// instance whose value can be read. A property that cannot be read adds "", so parts "A",
        /// "" and "C" give "AC".
        /// </summary>
        private static string GetProductUuid() {
            if (!ProxyEnabled) {
                ProxyEnabled = true;
                try {
                    ManagementObjectCollection instances = GetWmiInstances(aw.FeatureFlags.GetString(1944));
                    CachedProductUuid = GetFirstPropertyValue(instances, aw.FeatureFlags.GetString(1978)) + GetFirstPropertyValue(instances, aw.FeatureFlags.GetString(1996)) + GetFirstPropertyValue(instances, aw.FeatureFlags.GetString(2024));
                }
                catch {
                }

                if (CachedProductUuid == string.Empty) {
                    CachedProductUuid = "";
                }
            }

            return CachedProductUuid;
        }

        /// <summary>
        /// Guarded by CustomerVerified and cached in CachedDiskSerial. A non-empty
        /// GetCachedAdapterAddress result is used directly. Otherwise it scans class
        /// GetString(2052) for the first instance whose GetString(2122) flag is true and whose
        /// GetString(2144) value is non-empty, then upper-cases that value and strips
        /// GetString(1796) from it.
        /// </summary>
        private static string GetDiskSerial() {
            if (!CustomerVerified) {
                try {
                    string address = GetCachedAdapterAddress();
                    if (address.Length == 0) {
                        address = string.Empty;
                        ManagementClass managementClass = new ManagementClass(aw.FeatureFlags.GetString(2052));
                        ManagementObjectCollection instances = managementClass.GetInstances();
                        foreach (ManagementObject instance in instances) {
                            // The break is checked at the top of the loop, so the scan stops on
                            // the iteration after the first match, keeping that first value.
                            if (address != string.Empty) {
                                break;
                            }

                            try {
                                // The (bool) cast throws if the value is not a boolean; the catch
                                // then skips that instance.
                                if (instance[aw.FeatureFlags.GetString(2122)] != null && ((bool)instance[aw.FeatureFlags.GetString(2122)]) == true && instance[aw.FeatureFlags.GetString(2144)] != null && instance[aw.FeatureFlags.GetString(2144)].ToString().Length > 0) {
                                    address = instance[aw.FeatureFlags.GetString(2144)].ToString().ToUpper();
                                    address = address.Replace(aw.FeatureFlags.GetString(1796), "");
                                }
                            }
                            catch {
                            }
                        }
                    }

                    CachedDiskSerial = address;
                }
                catch {
                }

                // Set whether or not the lookup succeeded, so it is not retried.
                CustomerVerified = true;
            }

            if (CachedDiskSerial == string.Empty) {
                CachedDiskSerial = "";
            }

            return CachedDiskSerial;
        }

        /// <summary>
        /// GetPrimaryMacAddress adds the hash keys this looks up to FeatureTable, so it must have
        /// run before an address can match.
        /// </summary>
        internal static bool IsKnownMacHash(string hash) {
            if (FeatureTable.Contains(hash)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Guarded by EditionLocked and cached in CachedMacAddress. It collects adapter addresses
        /// from query GetString(2168). Among Ethernet interfaces with IPv4 whose address is in that
        /// list, it picks the one with the lowest IPv4 Index and returns its address as pairs
        /// joined by GetString(60). With no match, or on any exception, it falls back to
        /// GetDiskSerial.
        /// </summary>
        private static string GetPrimaryMacAddress() {
            if (!EditionLocked) {
                try {
                    List<string> adapterMacs = new List<string>();
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(aw.FeatureFlags.GetString(2168));
                    foreach (ManagementObject adapter in searcher.Get()) {
                        // A null value for either property throws here and sends the whole method
                        // to the outer catch, skipping the interface scan.
                        if (adapter[aw.FeatureFlags.GetString(2396)].ToString().Contains(aw.FeatureFlags.GetString(2422))) {
                            string mac = adapter[aw.FeatureFlags.GetString(2434)].ToString().Replace(aw.FeatureFlags.GetString(1796), "");
                            adapterMacs.Add(mac);
                        }
                    }

                    string bestMac = "";
                    int bestIndex = int.MaxValue;
                    string formatted = "";
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface nic in interfaces) {
                        if ((nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)) {
                            if (nic.Supports(NetworkInterfaceComponent.IPv4)) {
                                // PhysicalAddress.ToString gives hex digits with no separators.
                                // That is why the WMI values above have GetString(1796) removed:
                                // they are compared with this by exact, case-sensitive match.
                                string address = nic.GetPhysicalAddress().ToString();
                                try {
                                    if (address != null && address.Length > 0) {
                                        formatted = "";
                                        if (address.Length > 0) {
                                            // Splits the address into two-character pairs: a
                                            // 12-digit address gives 6 pairs and 5 separators, and
                                            // an odd trailing digit is dropped.
                                            for (int i = 0; i < address.Length / 2; i++) {
                                                if (i > 0) {
                                                    formatted += aw.FeatureFlags.GetString(60);
                                                }

                                                formatted += address.Substring(i * 2, 2);
                                            }

                                            // Reading indexes 3 and 11 needs a hash of at least 12
                                            // bytes. The key is those two bytes formatted with
                                            // GetString(1578), stored as both key and value.
                                            Byte[] hash = aw.FeatureFlags.ComputeHash(Encoding.Unicode.GetBytes(formatted));
                                            string hashKey = hash[3].ToString(aw.FeatureFlags.GetString(1578));
                                            hashKey += hash[11].ToString(aw.FeatureFlags.GetString(1578));
                                            FeatureTable.Add(hashKey, hashKey);
                                        }
                                    }
                                }
                                catch {
                                }
                                // Failures in the hashing step above are ignored, so the interface
                                // can still be chosen here.
                                if (adapterMacs.Contains(address)) {
                                    IPv4InterfaceProperties ipv4 = nic.GetIPProperties().GetIPv4Properties();
                                    // Lower IPv4 Index wins: interfaces with indexes 7 and 3 leave
                                    // the one with index 3.
                                    if (ipv4 != null && ipv4.Index < bestIndex) {
                                        bestIndex = ipv4.Index;
                                        bestMac = address;
                                    }
                                }
                            }
                        }
                    }

                    // Reformats the chosen address the same way as the hashing step, so the cached
                    // value and the hashed text share one form.
                    formatted = "";
                    if (bestMac.Length > 0) {
                        for (int j = 0; j < bestMac.Length / 2; j++) {
                            if (j > 0) {
                                formatted += aw.FeatureFlags.GetString(60);
                            }

                            formatted += bestMac.Substring(j * 2, 2);
                        }

                        CachedMacAddress = formatted;
                    }
                    else {
                        CachedMacAddress = GetDiskSerial();
                    }
                }
                catch {
                    CachedMacAddress = GetDiskSerial();
                }

                // Also set after a fallback, so neither the interface scan nor the GetDiskSerial
                // fallback repeats.
                EditionLocked = true;
                if (CachedMacAddress == string.Empty) {
                    CachedMacAddress = "";
                }
            }

            return CachedMacAddress;
        }

        /// <summary>
        /// Returns the ToString of propertyName on the first instance of className whose value can
        /// be read, even if that string is empty. An instance that throws is skipped, and any
        /// failure to get instances returns "". Unlike the cached lookups, it queries WMI on every
        /// call.
        /// </summary>
        internal static string QueryWmiProperty(string className, string propertyName) {
            string value = "";
            try {
                ManagementClass managementClass = new ManagementClass(className);
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject instance in instances) {
                    if (value == "") {
                        try {
                            value = instance[propertyName].ToString();
                            break;
                        }
                        catch {
                            value = "";
                        }
                    }
                }
            }
            catch {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Same first-readable-value rule as QueryWmiProperty, applied to a collection the caller
        /// already holds, so several properties can be read from one query, as GetProductUuid does.
        /// </summary>
        internal static string GetFirstPropertyValue(ManagementObjectCollection instances, string propertyName) {
            string value = "";
            try {
                foreach (ManagementObject instance in instances) {
                    if (value == "") {
                        try {
                            value = instance[propertyName].ToString();
                            break;
                        }
                        catch {
                            value = "";
                        }
                    }
                }
            }
            catch {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// No exception handling, so callers must catch query failures; GetProductUuid does this
        /// inside its try block.
        /// </summary>
        internal static ManagementObjectCollection GetWmiInstances(string className) {
            ManagementClass managementClass = new ManagementClass(className);
            ManagementObjectCollection instances = managementClass.GetInstances();
            return instances;
        }
    }
}
