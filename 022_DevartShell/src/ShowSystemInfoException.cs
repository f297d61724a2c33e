/*
 * Exception that carries a provider version, exposed read-only through ProviderVersion.
 */
using System;

namespace Devart.Shell
{
  public class ShowSystemInfoException : Exception
  {
    public ShowSystemInfoException(Version providerVersion)
    {
      this.ProviderVersion = providerVersion;
    }

    public Version ProviderVersion { get; private set; }
  }
}
