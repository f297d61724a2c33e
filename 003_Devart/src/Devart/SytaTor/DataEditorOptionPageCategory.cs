using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The "DataEditor" category of the option pages (general, colours, formatting, printing of the data editor).
  /// </summary>
  public class DataEditorOptionPageCategory : OptionPageCategoryAttribute
  {
    public const string Category = "DataEditor";

    public DataEditorOptionPageCategory() : base(Category)
    {
      Name = "OptionsForm_DataEditor";
      Resource = typeof(DataEditorSR);
      Order = 20;
    }
  }
}
