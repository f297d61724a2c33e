using System.Linq;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>An object's name as one line of a script comment: line breaks become spaces, the ends are trimmed.</summary>
    public static string TrimObjectName(string name)
    {
      return name == null ? null : new string(name.Select(c => c == '\r' || c == '\n' ? ' ' : c).ToArray()).Trim();
    }

    /// <summary>The image id of an object type. The host's object-type images and their ids are not among these files:
    /// every type gets -1, which the image repository gives back as no image.</summary>
    public static int GetImageByType(string type) => -1;
  }
}
