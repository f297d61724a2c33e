/*
 * Turns xml column data into SqlXml or a SqlXmlWrapper. It builds on
 * Converters.Binary.BinaryConverter, which reads the stored bytes as a BinaryValue through its
 * cache-taking ReadValue. Both ConvertToSql overloads end in the same stream-based SqlXml
 * construction.
 */
namespace XmlMapping {

using Converters.Binary;

using System;
using System.IO;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using BinaryValues;
using BlobAccess;
using XmlAccess;
using Devart.SqlBackupReader;

internal class XmlConverter : BinaryConverter {
public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.Xml;} }

public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(String);} }

public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get {return typeof(SqlXml);} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column)   {
   if(data == null)     return  SqlXml.Null ;
   // The plain path reuses the cache-taking overload and passes a null cache, so in-row data gets
   // the same BinaryValue-to-stream handling.
   return  ConvertToSql(data, column, null) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ConvertToSql(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   // This has no null check and relies on callers passing non-null data. The result of the base
   // read must be a BinaryValue, or the cast throws.
   return  new SqlXml(new StreamWrapper((BinaryValue)base.ReadValue(data, column, cache))) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   // Overriding this also changes the ReadWithOptions result for data whose IsActive() is false:
   // it becomes a SqlXmlWrapper rather than the raw BinaryValue.
   return  new SqlXmlWrapper((BinaryValue)base.ReadValue(data, column, cache)) ; } }
}
