/*
 * Predefined option-page categories. Each sets its id, resource name, resource type and order, and
 * Documents sits under Environment through Parent.
 */
using System;


namespace Devart.Shell
{
  public class EnvironmentOptionPageCategoryAttribute : OptionPageCategoryAttribute
  {
    /// <summary>
    /// This is a const so that other categories can use it as their Parent, as Documents does.
    /// </summary>
    public const string Category = "Environment";
    
    public EnvironmentOptionPageCategoryAttribute() : base(Category)
    {
      Name        = "OptionsForm_Environment";
      Resource    = typeof(ShellSR);
      Order = 0;
    }
  }

  public class DocumentsOptionPageCategory : OptionPageCategoryAttribute
  {
    public const string Category = "Documents";
    
    public DocumentsOptionPageCategory() : base(Category)
    {
      Name = "OptionsForm_Documents";
      Resource = typeof(ShellSR);
      Parent = EnvironmentOptionPageCategoryAttribute.Category;
      Order = 30;
    }
  }
  
  public class TextEditorOptionPageCategory : OptionPageCategoryAttribute
  {
    public const string Category = "TextEditor";
    
    public TextEditorOptionPageCategory() : base(Category)
    {
      Name = "OptionsForm_TextEditor";
      // Takes its display string from TextEditorSR rather than ShellSR.
      Resource = typeof(TextEditorSR);
      Order = 10;
    }
  }
}
