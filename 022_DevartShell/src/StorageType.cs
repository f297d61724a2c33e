/*
 * Storage kinds with implicit values: None 0, then Registry, Xml and HashTable.
 */
namespace Devart.Shell;

public enum StorageType
{
    None,
    Registry,
    Xml,
    HashTable
}
