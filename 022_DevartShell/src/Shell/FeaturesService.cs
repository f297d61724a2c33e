using System;
using System.Collections.Generic;

namespace Devart.Shell
{
  /// <summary>
  /// Holds the features the edition registered. A feature is available when it was added; an empty
  /// feature name stands for "no feature required" and is always available.
  /// </summary>
  internal sealed class FeaturesService : IFeaturesService, IFeaturesContainer
  {
    private readonly HashSet<string> features = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public void AddFeature(string feature)
    {
      features.Add(feature);
    }

    public void Clear()
    {
      features.Clear();
    }

    public bool IsAvailable(string feature)
    {
      return string.IsNullOrEmpty(feature) || features.Contains(feature);
    }
  }
}
