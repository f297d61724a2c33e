using App.Launcher;
using Devart.Shell;

namespace Devart.Shell.Tests
{
  /// <summary>The program's shell with features added to the edition's, as a test gives them.</summary>
  internal sealed class FeaturesApp : CommandLineApp
  {
    private readonly string[] features;

    public FeaturesApp(ShellInitParameters parameters, params string[] features) : base(parameters)
    {
      this.features = features;
    }

    protected override void InitializeFeatures(IFeaturesContainer c)
    {
      base.InitializeFeatures(c);
      foreach (string feature in features)
        c.AddFeature(feature);
    }
  }
}
