using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// What the summary window shows: a database object, a collection of them, a connection. Its
  /// controller (registered for its type) gives the summary's text, data and properties that it supports.
  /// </summary>
  public interface ISummaryObject
  {
    Devart.SytaTor.SummaryControllers.SummaryTypes SupportedTypes { get; }
  }
}

namespace Devart.SytaTor.SummaryControllers
{
  /// <summary>The parts of an object's summary: its script (text), its rows (data), its properties (a table of values).</summary>
  [Flags]
  public enum SummaryTypes
  {
    None = 0,
    Text = 1,
    Data = 2,
    Properties = 4
  }
}
