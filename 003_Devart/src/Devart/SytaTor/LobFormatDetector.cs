/*
 * Guesses a LOB's format from its content. For a byte array, Detect tries signature checks in a
 * fixed order and returns the first match. Data with no interior zero byte counts as Text, and
 * anything else becomes Binary. A string can only be RichText or Text, and any other object,
 * including null, is Binary. IsText and IsImage group LobFormat values for callers.
 */
using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
    /// <summary>
    /// Provides methods for lobs format detection.
    /// </summary>
    public partial class LobFormatDetector {
        /// <summary>
        /// Detects the format of the data.
        /// </summary>
        /// <param name="data">The data.</param>
        public static LobFormat Detect(object data)
        {
            // A length of 0 makes IsBmp compare against the array's own length.
            return Detect(data, 0);
        }

        /// <summary>
        /// Detects the format of the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="length">Data length</param>
        public static LobFormat Detect(object data, long length)
        {
            // The first passing check wins. RTF is tested before Text because every byte array
            // that passes IsRtf also passes IsText.
            if (data is byte[])
            {
                byte[] bdata = (byte[])data;

                if (IsBmp(bdata, length))
                    return LobFormat.Bmp;
                if (IsIco(bdata))
                    return LobFormat.Ico;
                if (IsGif(bdata))
                    return LobFormat.Gif;
                if (IsJpeg(bdata))
                    return LobFormat.Jpeg;
                if (IsPng(bdata))
                    return LobFormat.Png;
                if (IsPdf(bdata))
                    return LobFormat.Pdf;
                if (IsTif(bdata))
                    return LobFormat.Tif;
                if (IsRtf(bdata))
                    return LobFormat.RichText;
                if (IsText(bdata))
                    return LobFormat.Text;
            }
            else if (data is string)
            {
                // A string is never Binary; one not starting with the RTF prefix, including an
                // empty string, is Text.
                string strData = (string)data;

                if (IsRtf(strData))
                    return LobFormat.RichText;

                return LobFormat.Text;
            }

            return LobFormat.Binary;
        }

        /// <summary>
        /// Determines whether the specified format is text.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>
        /// 	<c>true</c> if the specified format is text; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsText(LobFormat format)
        {
            return format == LobFormat.Text || format == LobFormat.RichText || format == LobFormat.Xml;
        }

        /// <summary>
        /// Determines whether the specified format is image.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>
        /// 	<c>true</c> if the specified format is image; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsImage(LobFormat format)
        {
            return (format == LobFormat.Bmp ||
                format == LobFormat.Gif ||
                format == LobFormat.Ico ||
                format == LobFormat.Jpeg ||
                format == LobFormat.Png ||
                format == LobFormat.Tif);
        }

        private static bool IsPdf(byte[] bdata)
        {
            // Arrays shorter than five bytes are rejected; a match needs the first four bytes
            // equal to the listed signature.
            if (bdata.Length < 5)
                return false;
            // magic numbers, first four bytes are magic string
            return (
                bdata[0] == 0x25 &&
                bdata[1] == 0x50 &&
                bdata[2] == 0x44 &&
                bdata[3] == 0x46);
        }

        private static bool IsBmp(byte[] bdata, long length)
        {
            // A positive length overrides the array length. For example, a 100-byte array
            // declaring a size of 120 fails with length 0 but passes when length is 120 or more.
            long dataLength = length > 0 ? length : bdata.Length;
            if (bdata.Length < 6)
                return false;

            if (bdata[0] != 0x42 || bdata[1] != 0x4d)
                return false;

            // Bytes 2 to 5 are read as an unsigned declared file size in machine byte order.
            uint bmpSize = BitConverter.ToUInt32(bdata, 2);
            if (dataLength < bmpSize)
                return false;

            return true;
        }

        private static bool IsIco(byte[] bdata)
        {
            // At least nine bytes are needed. Because a byte cannot be negative, the next test
            // rejects only a zero at offset 4.
            if (bdata.Length <= 8)
                return false;

            if (bdata[4] <= 0)  // bitDepth у файла нет -> нечего проверять
                return false;

            // Each candidate header copies the input's own byte 4, so that position always matches
            // and only the other seven bytes decide.
            List<byte[]> magicList = new List<byte[]>(3);

            // http://ru.wikipedia.org/wiki/ICO_%28%D1%84%D0%BE%D1%80%D0%BC%D0%B0%D1%82%29
            // magic header first 8 bytes

            magicList.Add(new byte[8] { 0x00, 0x00, 0x02, 0x00, bdata[4], 0x00, 32, 32 }); //cursor
            magicList.Add(new byte[8] { 0x00, 0x00, 0x01, 0x00, bdata[4], 0x00, 16, 16 }); //icon
            magicList.Add(new byte[8] { 0x00, 0x00, 0x01, 0x00, bdata[4], 0x00, 13, 0 });  //misc (broken_image, etc)

            foreach (byte[] item in magicList)
            {
                if (StartsWith<byte>(bdata, item))
                    return true;
            }
            return false;
        }

        private static bool IsGif(byte[] bdata)
        {
            byte[] prefix = { 0x47, 0x49, 0x46 };  //"GIF"

            // At least four bytes are needed, one more than the prefix.
            if (prefix.Length + 1 > bdata.Length)
                return false;

            for (int i = 0; i < prefix.Length; i++)
                if (prefix[i] != bdata[i])
                    return false;

            return true;
        }

        private static bool IsJpeg(byte[] bdata)
        {
            byte[] start = { 0xFF, 0xD8, 0xFF };
            byte[] app0 = { 0x4A, 0x46, 0x49, 0x46, 0x00 }; //"JFIF"
            byte[] app1 = { 0x45, 0x78, 0x69, 0x66, 0x00 }; //"EXIF"

            // At least eight bytes are needed, the 3-byte start plus a 5-byte marker; both checks
            // use the same total.
            if (start.Length + app0.Length > bdata.Length)
                return false;
            if (start.Length + app1.Length > bdata.Length)
                return false;

            for (int i = 0; i < start.Length; i++)
                if (start[i] != bdata[i])
                    return false;

            // Scans from offset 3 for the marker's first byte, then requires each following byte
            // to match in turn. The first mismatch after a partial match ends the scan for this
            // marker, so a stray copy of its first byte before the real marker makes it fail.
            int matchIndex = 0;
            for (int i = start.Length; i < bdata.Length; i++)
            {
                if (matchIndex == 0 && bdata[i] == app0[matchIndex])
                {
                    ++matchIndex;
                }
                else if (matchIndex > 0)
                {
                    if (app0[matchIndex++] != bdata[i])
                        break;
                }

                if (matchIndex == app0.Length)
                    return true;
            }

            // The same scan is repeated from offset 3 for the second marker.
            matchIndex = 0;
            for (int i = start.Length; i < bdata.Length; i++)
            {
                if (matchIndex == 0 && bdata[i] == app1[matchIndex])
                {
                    ++matchIndex;
                }
                else if (matchIndex > 0)
                {
                    if (app1[matchIndex++] != bdata[i])
                        break;
                }

                if (matchIndex == app1.Length)
                    return true;
            }

            return false;
        }

        private static bool IsPng(byte[] bdata)
        {
            byte[] prefix = { 0x89, 0x50, 0x4E, 0x47 }; //".PNG"

            // Needs at least four bytes; only the fixed prefix is compared.
            if (prefix.Length > bdata.Length)
                return false;

            for (int i = 0; i < prefix.Length; i++)
                if (prefix[i] != bdata[i])
                    return false;

            return true;
        }

        private static bool IsTif(byte[] bdata)
        {
            // Two alternative prefixes are tried in order, and either one matching at offset 0
            // returns true.
            byte[][] prefixes = { new byte[] { 0x49, 0x49, 0x2A, 0x00 }, new byte[] { 0x49, 0x20, 0x49 } };

            foreach (byte[] prefix in prefixes)
            {
                if (prefix.Length > bdata.Length)
                    return false;

                bool ret = true;
                for (int i = 0; i < prefix.Length; i++)
                {
                    if (prefix[i] != bdata[i])
                    {
                        ret = false;
                        break;
                    }
                }

                if (ret == true)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsRtf(byte[] bdata)
        {
            // A byte array counts as RTF only if it is also text by IsText's rule.
            if (!IsText(bdata))
                return false;

            byte[] prefix = System.Text.Encoding.ASCII.GetBytes(@"{\rtf"); //"{\rtf"

            if (prefix.Length > bdata.Length)
                return false;

            for (int i = 0; i < prefix.Length; i++)
                if (prefix[i] != bdata[i])
                    return false;

            return true;
        }

        private static bool IsRtf(string str)
        {
            // Compares at most five characters ordinally, so the match is case-sensitive. A string
            // shorter than five characters cannot equal the prefix and returns false.
            return String.CompareOrdinal(@"{\rtf", 0, str, 0, 5) == 0;
        }

        private static bool IsText(byte[] bdata)
        {
            // Text means non-empty with no zero byte except possibly the last one. For example,
            // {0x41, 0x00} is text but {0x00, 0x41} is not.
            int curIndex = -1;
            int dataLength = bdata.Length;

            if (dataLength == 0)
                return false;

            --dataLength;

            foreach (byte curByte in bdata)
            {
                ++curIndex;
                if (curByte == 0 && curIndex < dataLength) //\0 not at last place
                    return false;
            }

            return true;
        }
    }
}
