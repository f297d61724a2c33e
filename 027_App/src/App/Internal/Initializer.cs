namespace App.Internal
{
  /// <summary>
  /// Hook the obfuscated classes call from their constructors to make sure the module is
  /// initialized; this build needs no module initialization.
  /// </summary>
  internal static class Initializer
  {
    internal static void Touch()
    {
    }
  }
}
