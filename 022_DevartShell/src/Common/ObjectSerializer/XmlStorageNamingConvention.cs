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
    Tag
}
