/*
 * Reads a one-byte unsigned column value as a Byte, or as a SqlByte with SqlByte.Null for a null
 * partition. The value is the first byte of the partition data, in the range 0 to 255.
 */
namespace TinyintMapping {
using ValueConverters;

using System;

using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using Devart.SqlBackupReader;

internal class TinyintConverter : ValueConverter {

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Tinyint;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(Byte);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlByte);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlByte.Null ;
   // Only index 0 is read, and the code does not check Size.
   return  new SqlByte(data[0]) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   return  data[0] ; } }
}
