/*
 * Identifies a subscription by a freshly generated Guid, so each token equals only itself;
 * equality and the hash code both rely on that Guid.
 */
using System;


namespace Devart.Shell
{
  public class SubscriptionToken : IEquatable<SubscriptionToken>
  {
    private readonly Guid token;


    public SubscriptionToken()
    {
      token = Guid.NewGuid();
    }


    public bool Equals(SubscriptionToken other)
    {
      if (other == null)
        return false;
      return object.Equals(token, other.token);
    }

    public override bool Equals(object obj)
    {
      // Reference equality short-circuits, and anything that is not a SubscriptionToken yields
      // false.
      if (this == obj)
        return true;
      return Equals(obj as SubscriptionToken);
    }

    public override int GetHashCode()
    {
      return token.GetHashCode();
    }
  }
}
