/*
 * Text comparison granularity; each member's DescriptionAttribute holds a readable label that can
 * be read by reflection.
 */
using System.ComponentModel;

namespace Devart.Shell;

public enum SymbolComparisonType
{
    [Description("Line by line")]
    ByLine,
    [Description("Symbol by symbol")]
    BySymbols,
    [Description("Word by word")]
    ByWords
}
