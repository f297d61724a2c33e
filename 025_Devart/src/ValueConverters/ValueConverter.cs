/*
 * Base for all column value converters. Each converter reports its SQL type and its CLR types, and
 * reads partition data either as a plain CLR value or as a SqlTypes value. The public entry points
 * choose between the plain overloads and the cache-taking overloads by testing IsActive(). The
 * cache-taking overloads and the plain ConvertToSql return null unless a subclass overrides them.
 */
namespace ValueConverters {
using System;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using Devart.SqlBackupReader;

internal abstract class ValueConverter {
public abstract SqlType DataType { get; }

public ValueConverter() {}

public virtual Type ClrType   { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } }

public virtual Type SqlClrType   { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } }

[MethodImpl(MethodImplOptions.NoInlining)]
public object ReadNullable(PartitionData data, ColumnInfo column)   {
   // The data must not be null here, unlike in ConvertNullable. When IsActive() is false, the
   // result is null without a read.
   if(!data.IsActive())     return  null ;
   return  ReadValue(data, column) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
public object ReadWithOptions(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   // When IsActive() is true the value is read without the cache; otherwise the cache overload is
   // used, and it yields null unless a subclass overrides it.
   if(data.IsActive())     return  ReadValue(data, column) ;
   return  ReadValue(data, column, cache) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
public object ConvertNullable(PartitionData data, ColumnInfo column)   {
   // A null partition still reaches ConvertToSql, which subclasses map to their type's Null value.
   // Data that is not null but inactive gives a plain null instead.
   if(data != null && !data.IsActive())     return  null ;
   return  ConvertToSql(data, column) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
public object ConvertWithOptions(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   // A null partition also takes the plain overload, so a cache-taking ConvertToSql is only ever
   // called with non-null, inactive data.
   if(data == null || data.IsActive())     return  ConvertToSql(data, column) ;
   return  ConvertToSql(data, column, cache) ; }

protected abstract object ReadValue(PartitionData data, ColumnInfo column);

[MethodImpl(MethodImplOptions.NoInlining)]
protected virtual object ReadValue(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   return  null ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected virtual object ConvertToSql(PartitionData data, ColumnInfo column)   {
   return  null ; }

[MethodImpl(MethodImplOptions.NoInlining)]
protected virtual object ConvertToSql(PartitionData data, ColumnInfo column, PageCaching2.PageCache cache)   {
   return  null ; } } }
