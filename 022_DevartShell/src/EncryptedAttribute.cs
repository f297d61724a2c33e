using System;

namespace Devart.Shell
{
    /// <summary>
    /// Use this attribute to encrypt properties and fields while serializing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class EncryptedAttribute : Attribute
    {
    }
}
