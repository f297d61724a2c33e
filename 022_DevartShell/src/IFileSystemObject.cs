/*
 * Names a file system entry by path, name and parent, with an existence flag.
 */
namespace Devart.Shell {
    public interface IFileSystemObject {
        string Path { get; set; }
        string Name { get; set; }
        IFileSystemObject Parent { get; set; }
        bool Exists { get; }
    }
}
