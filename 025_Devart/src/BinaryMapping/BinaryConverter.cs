/*
 * Turns the stored bytes of a fixed-length binary column into a byte array, or into a SqlBinary
 * for the SQL-typed path, with a null partition giving SqlBinary.Null. ConvertToSql wraps the
 * array that ReadValue builds.
 */
namespace BinaryMapping {
using ValueConverters;

using System;

using System.Data.SqlTypes;
using System.Runtime.CompilerServices;


using Partitions;
using ColumnMetadata;
using Devart.SqlBackupReader;

internal class BinaryConverter : ValueConverter {

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Binary;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(Byte[]);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlBinary);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlBinary.Null ;
   return  new SqlBinary((Byte[])ReadValue(data, column)) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   int length;

   length = data.Size;
   // Without the ansi_padded status, trailing zero bytes are cut off: bytes 01 02 00 00 give
   // length 2 and the array {01, 02}, while all-zero data gives an empty array.
   if((column.GetStatus() & ColumnStatus.is_ansi_padded) == 0)     while(length > 0) {         if(data[length - 1] != 0)             break;         length--; }
   return  data.ReadBinary(0, length) ; } }
}
