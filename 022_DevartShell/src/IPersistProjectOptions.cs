/*
 * Loads and saves project options through an XML text reader and writer.
 */
namespace Devart.Shell
{
    public interface IPersistProjectOptions
    {
        bool LoadProjectOptions(System.Xml.XmlTextReader reader);

        bool SaveProjectOptions(System.Xml.XmlTextWriter writer);
    }
}
