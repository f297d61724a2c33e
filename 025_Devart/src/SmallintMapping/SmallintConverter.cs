/*
 * Reads a two-byte signed integer from offset 0 of a column's partition data. ReadValue returns it
 * as an Int16 and ConvertToSql returns it as a SqlInt16, with a null partition giving
 * SqlInt16.Null.
 */
namespace SmallintMapping {
using ValueConverters;

using System;

using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using Devart.SqlBackupReader;

internal class SmallintConverter : ValueConverter {

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Smallint;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(Int16);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlInt16);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlInt16.Null ;
   // This reads the bytes directly rather than through ReadValue, so both methods agree only
   // because each reads ReadInt16(0).
   return  new SqlInt16(data.ReadInt16(0)) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   return  data.ReadInt16(0) ; } }
}
