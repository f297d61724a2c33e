/*
 * Closed interval of comparable values; a range is valid when Minimum does not exceed Maximum, and
 * containment includes both endpoints.
 */
using System;

namespace Devart.Shell
{
  public class Range<T> where T : IComparable<T>
  {
    public T Minimum { get; set; }
    public T Maximum { get; set; }

    public override string ToString() => $"from {this.Minimum} to {this.Maximum}";

    public bool IsValid() => this.Minimum.CompareTo(this.Maximum) <= 0;

    public bool ContainsValue(T value) => this.Minimum.CompareTo(value) <= 0 && value.CompareTo(this.Maximum) <= 0;

    /// <summary>
    /// False whenever either range is invalid; e.g. 2..5 lies inside 1..5 because both 2 and 5 are
    /// within it.
    /// </summary>
    public bool IsInsideRange(Range<T> range) => IsValid() && range.IsValid() && range.ContainsValue(this.Minimum) && range.ContainsValue(this.Maximum);

    public bool ContainsRange(Range<T> range) => IsValid() && range.IsValid() && ContainsValue(range.Minimum) && ContainsValue(range.Maximum);
  }
}
