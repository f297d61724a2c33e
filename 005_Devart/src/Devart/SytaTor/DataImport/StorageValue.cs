/*
 * Provides one storage slot for several primitive values. Every field starts at byte zero, so the
 * fields overlap. The struct takes the size of its largest field, the 16-byte decimal, and writing
 * one field overwrites the bytes the others read.
 */
namespace Devart.SytaTor.DataImport
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Explicit)]
    internal struct StorageValue
    {
        [FieldOffset(0)]
        internal byte byteValue;
        [FieldOffset(0)]
        internal short int16Value;
        [FieldOffset(0)]
        internal int int32Value;
        [FieldOffset(0)]
        internal long int64Value;
        [FieldOffset(0)]
        internal decimal decimalValue;
        [FieldOffset(0)]
        internal float singleValue;
        [FieldOffset(0)]
        internal double doubleValue;
        [FieldOffset(0)]
        internal bool booleanValue;
        [FieldOffset(0)]
        internal System.DateTime dateTimeValue;
    }
}
