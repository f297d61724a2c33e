/*
 * Path validation outcomes: Done is 0 and each failure is a distinct power of two, though the enum
 * has no Flags attribute. Names that share a value, such as Done, Success, OK and Ok, are equal,
 * and Enum.ToString may return any of them.
 */
namespace Devart.Shell.Common.Utils;

public enum ValidatePathResult
{
    Done = 0,
    InvalidFileName = 1,
    FileAlreadyExist = 2,
    FolderNotExist = 4,
    FileNotExist = 8,
    InvalidFolder = 16,
    // Members the shell controls (024) use.
    Success = Done,
    FileExists = FileAlreadyExist,
    FileNotExists = FileNotExist,
    InvalidFileNameChars = InvalidFileName,
    InvalidFolderNameChars = InvalidFolder,
    // Members the parts (005, 020) use: other names of the members above, then new ones.
    OK = Done,
    Ok = Done,
    FileExist = FileAlreadyExist,
    FileNotFound = FileNotExist,
    FolderNotExists = FolderNotExist,
    FolderDoesNotExist = FolderNotExist,
    DirectoryNotFound = FolderNotExist,
    InvalidFolderName = InvalidFolder,
    InvalidFolderPath = InvalidFolder,
    InvalidFilePath = InvalidFileName,
    /// <summary>
    /// The new values keep doubling from 32 to 1024, clear of every bit used above.
    /// </summary>
    Folder = 32,
    InvalidPath = 64,
    IsExistingPath = 128,
    OkButEmpty = 256,
    PathNotFound = 512,
    PathOrName = 1024,
    FolderNotFound = FolderNotExist
}
