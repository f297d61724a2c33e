namespace Devart.SytaTor
{
  /// <summary>A column's data type (parts 003, 005-007): its name, size and the kind of values it holds.</summary>
  public partial interface IDbColumnType
  {
    string Name { get; }

    int Length { get; }

    int Precision { get; }

    int Scale { get; }

    bool IsString { get; }

    bool IsText { get; }

    bool IsBinary { get; }

    bool IsBlob { get; }

    bool IsNumeric { get; }

    bool IsInteger { get; }

    bool IsFloat { get; }

    bool IsLogical { get; }

    bool IsDateTime { get; }

    bool IsDateTimeOffset { get; }

    bool IsTimeSpan { get; }

    string GetDisplayString();

    string GetTypeString();

    bool IsWider(IDbColumnType other);
  }
}
