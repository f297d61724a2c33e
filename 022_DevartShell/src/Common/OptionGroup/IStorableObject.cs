/*
 * Contract for objects that save themselves to and load themselves from an IObjectStorage, with a
 * flag to force the save.
 */
namespace Devart.Shell.Common.OptionGroup;

public interface IStorableObject
{
    void Save(IObjectStorage storage, bool forceSave);
    void Load(IObjectStorage storage);
}
