using System;

namespace Devart.Shell
{
  /// <summary>
  /// Carries the display options of a text compare control that have changed.
  /// </summary>
  public class TextComparePropertiesEventArgs : EventArgs
  {
    public TextComparePropertiesEventArgs(TextCompareControlProperties properties)
    {
      Properties = properties;
    }

    public TextCompareControlProperties Properties { get; private set; }
  }

  /// <summary>
  /// Result of <see cref="ITextCompareEngine.CompareTexts"/>; no caller reads members of it yet.
  /// </summary>
  public interface ITextCompareResults
  {
  }

  /// <summary>
  /// Marks a type that is exposed to the scripting (Python) side; WrapInList asks for its values
  /// to be exposed as a list.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Struct)]
  public sealed class PyObjectAttribute : Attribute
  {
    public bool WrapInList { get; set; }
  }
}
