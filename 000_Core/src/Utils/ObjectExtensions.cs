using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// Disposes an object when it is disposable; null and other objects are left alone.
  /// </summary>
  public static class ObjectExtensions
  {
    public static void TryDispose(this object value)
    {
      (value as IDisposable)?.Dispose();
    }
  }
}
