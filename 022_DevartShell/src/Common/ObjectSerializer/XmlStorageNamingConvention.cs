namespace Devart.Shell.Common.ObjectSerializer;

public enum XmlStorageNamingConvention
{
    /// <summary>
    /// Names are serialized in attribute values.
    /// </summary>
    Attribute,
    /// <summary>
    /// Names are serialized in inner XML tags.
    /// </summary>
    Tag,
    // Members the parts (005) use.
    Camel = 2,
    FirstLower = 3,
    Normalized = 4,
    PropertyName = 5
}
