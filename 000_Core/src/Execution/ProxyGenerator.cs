namespace Devart.Shell.Core.DynamicProxy
{
  /// <summary>
  /// The program's one Castle DynamicProxy generator (its proxy types are cached per generator).
  /// </summary>
  public static class ProxyGenerator
  {
    public static readonly Castle.DynamicProxy.ProxyGenerator Generator = new Castle.DynamicProxy.ProxyGenerator();
  }
}
