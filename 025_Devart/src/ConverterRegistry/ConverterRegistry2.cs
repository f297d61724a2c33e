/*
 * Keeps one converter per integer type code and hands them out by code. The constructor fills the
 * table from each converter's DataType. Some converters receive this registry so that they can
 * look up other converters later, as NvarcharConverter does with the Ntext converter when it
 * reads. One extra code, 256, is registered last as an alias for the converter already stored
 * under 231.
 */
namespace ConverterRegistry {
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using NcharMapping;
using VarbinaryMaxMapping;
using NvarcharMapping;
using Converters.Binary;
using Converters.Variant;
using SqlTypeMappings;
using BinaryMapping;
using Converters.Text;
using IntMapping;
using SmallintMapping;
using TinyintMapping;
using Converters.Guid;
using SmallDateTimeConverters;
using Converters.Date;
using RealConverters;
using Converters.Time;
using MoneyConverters;
using Converters.DateTime2;
using DateTimeConverters;
using FloatConverters;
using BitConverters;
using NtextConverters;
using Converters.DateTimeOffset;
using DecimalConverters;
using NumericConverters;
using SmallMoneyConverters;
using VarcharConverters;
using CharConverters;
using TimestampConverters;
using XmlMapping;
using ValueConverters;
using VarbinaryConverters;

internal class ConverterRegistry2 {
/// <summary>
/// Type code to converter; several codes may share one converter instance, as the 256 alias does.
/// </summary>
readonly Dictionary<int, ValueConverter> converters;

[MethodImpl(MethodImplOptions.NoInlining)]
public ConverterRegistry2()   {
   converters = new Dictionary<int, ValueConverter>();
   AddConverter(new Converters.Binary.BinaryConverter());
   AddConverter(new TextConverter());
   AddConverter(new GuidConverter());
   AddConverter(new DateConverter());
   AddConverter(new TimeConverter());
   AddConverter(new DateTime2Converter());
   AddConverter(new DateTimeOffsetConverter());
   AddConverter(new TinyintConverter());
   AddConverter(new SmallintConverter());
   AddConverter(new IntConverter());
   AddConverter(new SmallDateTimeValueConverter());
   AddConverter(new RealValueConverter());
   AddConverter(new MoneyValueConverter());
   AddConverter(new DateTimeValueConverter());
   AddConverter(new FloatValueConverter());
   // Converters built with this take the registry while it is still being filled; a lookup made
   // inside their constructors could miss codes registered after them.
   AddConverter(new VariantConverter(this));
   AddConverter(new NtextValueConverter());
   AddConverter(new BitValueConverter());
   AddConverter(new DecimalValueConverter());
   AddConverter(new NumericValueConverter());
   AddConverter(new SmallMoneyValueConverter());
   AddConverter(new BigIntColumnType());
   AddConverter(new VarbinaryValueConverter(this));
   AddConverter(new VarcharValueConverter(this));
   AddConverter(new BinaryMapping.BinaryConverter());
   AddConverter(new CharValueConverter());
   AddConverter(new TimestampValueConverter());
   AddConverter(new NvarcharConverter(this));
   AddConverter(new NcharConverter());
   AddConverter(new VarbinaryMaxConverter(this));
   AddConverter(new XmlConverter());
   // Must come after all AddConverter calls: the indexer throws KeyNotFoundException if nothing is
   // stored under 231 yet.
   RegisterConverter(256, converters[231]) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
public ValueConverter GetConverter(int code)   {
   ValueConverter converter;
   // An unknown code leaves the out variable null, so callers get null rather than an exception
   // and must check it.
   converters.TryGetValue(code, out converter);
   return converter ; }

[MethodImpl(MethodImplOptions.NoInlining)]
public void RegisterConverter(int code, ValueConverter converter)   {
   // Dictionary.Add throws ArgumentException if the code is already taken, so a duplicate
   // registration fails instead of replacing the entry.
   converters.Add(code, converter) ; }

[MethodImpl(MethodImplOptions.NoInlining)]
void AddConverter(ValueConverter converter)   {
   // The key is the DataType enum value as an int, so every converter added here must report a
   // distinct DataType or construction throws.
   converters.Add((int)converter.DataType, converter) ; } }
}
