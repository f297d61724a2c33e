/*
 * Decodes a fixed-length Unicode column into a String, or into a SqlString with SqlString.Null for
 * a null partition. NvarcharConverter inherits its CLR types and its in-row reading from this
 * class.
 */
namespace NcharMapping {
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using ValueConverters;
using Devart.SqlBackupReader;

internal class NcharConverter : ValueConverter {

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Nchar;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(String);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlString);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlString.Null ;
   return  new SqlString(((String)ReadValue(data, column))) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   // The whole span from offset 0 to Size is decoded, and no trimming is done here, unlike the
   // trailing-zero cut in BinaryMapping.BinaryConverter.
   return  data.ReadString(0, data.Size) ; } }
}
