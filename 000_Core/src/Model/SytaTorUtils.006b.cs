using System.Linq;
using System.Text;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// An object type ("StoredProcedure", "Table") as a text shows it: its words in lower case ("stored procedure"),
    /// with <paramref name="plural"/> the plural ("stored procedures").
    /// </summary>
    public static string GetStringResourceByType(string objectType, bool plural = false)
    {
      if (string.IsNullOrEmpty(objectType))
        return objectType;
      StringBuilder text = new StringBuilder();
      for (int i = 0; i < objectType.Length; i++)
      {
        if (i > 0 && char.IsUpper(objectType[i]) && !char.IsUpper(objectType[i - 1]))
          text.Append(' ');
        text.Append(char.ToLowerInvariant(objectType[i]));
      }
      if (plural)
        text.Append(text[text.Length - 1] == 's' ? "es" : "s");
      return text.ToString();
    }

    /// <summary>An object's name as one line of a script comment: line breaks become spaces, the ends are trimmed.</summary>
    public static string TrimObjectName(string name)
    {
      return name == null ? null : new string(name.Select(c => c == '\r' || c == '\n' ? ' ' : c).ToArray()).Trim();
    }
  }
}
