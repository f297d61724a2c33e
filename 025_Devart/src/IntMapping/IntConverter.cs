/*
 * Reads a four-byte signed integer from offset 0 of a column's partition data. ReadValue returns
 * it as an Int32 and ConvertToSql returns it as a SqlInt32, with a null partition becoming
 * SqlInt32.Null.
 */
namespace IntMapping {
using ValueConverters;

using System;

using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using Devart.SqlBackupReader;

internal class IntConverter : ValueConverter {

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Int;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(Int32);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlInt32);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlInt32.Null ;
   // This reads the bytes directly instead of calling ReadValue, so both methods agree only
   // because each calls ReadInt32(0).
   return  new SqlInt32(data.ReadInt32(0)) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   return  data.ReadInt32(0) ; } }
}
