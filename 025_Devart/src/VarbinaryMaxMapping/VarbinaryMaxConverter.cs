/*
 * Reads a varbinary value that is stored in row and registered under SqlType.InnerVarbinary. The
 * cache-taking paths and the registry come from VarbinaryValueConverter.
 */
namespace VarbinaryMaxMapping {
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

using Partitions;
using ColumnMetadata;
using ConverterRegistry;
using Devart.SqlBackupReader;

internal class VarbinaryMaxConverter : VarbinaryConverters.VarbinaryValueConverter {

[MethodImpl(MethodImplOptions.NoInlining)]
public VarbinaryMaxConverter(ConverterRegistry2 registry) : base(registry)   {}

public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {return SqlType.InnerVarbinary;} }

[MethodImpl(MethodImplOptions.NoInlining)]
protected override object ReadValue(PartitionData data, ColumnInfo column)   {
   // Returns the entire span from offset 0 to Size, and trailing zeros are kept.
   return  data.ReadBinary(0, data.Size) ; } }
}
