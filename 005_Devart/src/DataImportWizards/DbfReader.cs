/*
 * Parses a dBase file header from a BinaryReader. The version byte is checked against a fixed
 * list, then the record count, header length and record length are read, followed by 32-byte field
 * descriptors up to a terminating byte. DbfField decodes one descriptor into a name, type
 * character, length and decimal count, and its predicates classify the type character.
 * CheckFileVersion tests only the first byte of a file, without building a reader.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Devart.SytaTor;

namespace DataImportWizards
{
    internal class DbfReader
    {
        /// <summary>
        /// Reads the header at fixed offsets: the version at 0, the record count as Int32 at 4,
        /// then header length and record length as Int16 at 8 and 10.
        /// </summary>
        public DbfReader(System.IO.BinaryReader reader)
        {
            reader.BaseStream.Position = 0L;
            version = reader.ReadByte();
            if (Array.IndexOf(SupportedVersions, version) < 0)
                throw new ArgumentException("Unsupported dBase file version.");
            reader.BaseStream.Position = 4L;
            recordCount = reader.ReadInt32();
            headerLength = reader.ReadInt16();
            recordLength = reader.ReadInt16();
            reader.BaseStream.Position = 32L;
            fields = new List<DbfField>();
            while (true)
            {
                // Descriptor n starts at 32 + 32n, so the position is set explicitly and DbfField
                // need not consume all 32 bytes. For example, with two fields the descriptors sit
                // at 32 and 64, and the byte at 96 is checked for the end of the list.
                reader.BaseStream.Position = 32 + 32 * fields.Count;
                // A byte value of 13 at a descriptor start ends the list. Any other byte is the
                // first byte of a field name, so the position steps back one. If the stream ends
                // first, ReadByte throws EndOfStreamException.
                if (reader.ReadByte() != 13)
                {
                    reader.BaseStream.Position -= 1L;
                    fields.Add(new DbfField(reader));
                }
                else
                    break;
            }
        }

        /// <summary>
        /// An empty file makes ReadByte return -1, which is not in the list, so it fails the same
        /// way as an unknown version. The stream is closed in every case.
        /// </summary>
        public static void CheckFileVersion(string fileName)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = File.OpenRead(fileName);
                int index = fileStream.ReadByte();
                if (Array.IndexOf(SupportedVersions, index) < 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        DataExportImportSR.DbfHasUnsupportedVersion, fileName));
            }
            finally
            {
                fileStream?.Dispose();
            }
        }

        private byte version;
        private int recordCount;
        private int headerLength;
        private int recordLength;
        private List<DbfField> fields;
        private static int[] SupportedVersions = new[] {2, 3, 4, 5, 48, 48, 49, 67, 123, 131, 131, 139, 142, 179, 229, 245, 251};

        [System.Runtime.CompilerServices.SpecialName]
        public byte GetVersion(){return version;}

        [System.Runtime.CompilerServices.SpecialName]
        public int GetRecordCount(){return recordCount;}

        [System.Runtime.CompilerServices.SpecialName]
        public int GetHeaderLength(){return headerLength;}

        [System.Runtime.CompilerServices.SpecialName]
        public int GetRecordLength(){return recordLength;}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsDbaseIIIMemoVersion(){return version == 131;}

        /// <summary>
        /// True for five specific version bytes; every other version counts as having no memo file.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasMemoFile(){return version == 131 || version == 4 || version == 123 || version == 139 || version == 142;}

        /// <summary>
        /// Returns the field descriptor list itself, in file order.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public List<DbfField> GetRecords(){return fields;}
    }

    internal struct DbfField
    {
        /// <summary>
        /// Reads one descriptor: 11 name bytes as ASCII, the type byte, four skipped bytes, then
        /// the length byte and the decimal count byte.
        /// </summary>
        public DbfField(System.IO.BinaryReader reader)
        {
            // Trailing NULs are trimmed first, then the loop cuts at the first remaining NUL. For
            // example, the bytes I, D, NUL, X yield ID.
            var stringBuilder = new System.Text.StringBuilder(System.Text.Encoding.ASCII.GetString(reader.ReadBytes(11)).TrimEnd(new char[1]));
            for (int index = 0; index < stringBuilder.Length; ++index)
            {
                if (stringBuilder[index] == 0)
                {
                    stringBuilder.Remove(index, stringBuilder.Length - index);
                    break;
                }
            }
            name = stringBuilder.ToString();
            fieldType = System.Convert.ToChar(reader.ReadByte());
            reader.BaseStream.Position += 4L;
            length = reader.ReadByte();
            decimalCount = reader.ReadByte();
        }

        public string name;
        public char fieldType;
        public int length;
        public int decimalCount;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNumeric(){return fieldType == 'N';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsInteger(){return fieldType == 'I';}

        /// <summary>
        /// A numeric field counts as floating point only when it declares decimals, for example N
        /// with 2 decimals; type F always counts.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFloatingPoint(){return IsNumeric() && decimalCount > 0 || fieldType == 'F';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLogical(){return fieldType == 'L';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsMemo(){return fieldType == 'M';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsCharacter(){return fieldType == 'C';}

        /// <summary>
        /// Two type characters both map to timestamp.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsTimestamp(){return fieldType == 'T' || fieldType == '@';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsDate(){return fieldType == 'D';}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsBinary(){return fieldType == 'B';}
    }
}
