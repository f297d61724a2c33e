/*
 * Handles Nvarchar columns by inheriting the in-row reads of NcharConverter and overriding only
 * the cache-taking overloads. Those overloads hand the read to the registry's Ntext converter and
 * unwrap any buffer it returns into a SqlString.
 */
namespace NvarcharMapping {
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Devart.SqlBackupReader;
using Partitions;
using ColumnMetadata;
using Buffers;
using ConverterRegistry;

using NcharMapping;

internal class NvarcharConverter : NcharConverter {
    /// <summary>
    /// Used only at read time to look up the Ntext converter.
    /// </summary>
    readonly ConverterRegistry2 converterRegistry;

[MethodImpl(MethodImplOptions.NoInlining)]
public NvarcharConverter(ConverterRegistry2 registry)   {
   converterRegistry = registry ; }

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Nvarchar;} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   if(data == null)     return  SqlString.Null ;
   Object value = ReadValue(data, column, cache );
   // The Ntext converter may return an IBuffer instead of a string, so its Value is taken before
   // the cast.
   if(value is IBuffer)     value = ((IBuffer)value).Value;
   return  new SqlString((String)value) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   // The base ReadWithOptions reaches this overload only when IsActive() is false. With that same
   // data, the Ntext converter's ReadWithOptions also takes its cache-taking path.
   return  converterRegistry.GetConverter((int)SqlType.Ntext).ReadWithOptions(data, column, cache) ; } }

} // NvarcharMapping
