namespace Devart.Shell.Editors
{
  // Editor kinds that TextEditorService.CreateEditor names and that have no class of their own:
  // each is the text editor (or the XML editor) it is built on.

  /// <summary>Entity mapping files are XML: the XML editor.</summary>
  internal class EntityMappingEditorControl : XmlEditor
  {
  }

  /// <summary>Execution plan text: the plain text editor.</summary>
  internal class ExecPlanEditorControl : TextEditor
  {
  }

  /// <summary>The editor returned for TextEditorType.Null: a text editor with no help keyword or popup menu.</summary>
  internal class NullTextEditor : TextEditor
  {
  }

  /// <summary>The editor returned for TextEditorType.RawText: a text editor with no help keyword or popup menu.</summary>
  internal class RawTextEditor : TextEditor
  {
  }
}
