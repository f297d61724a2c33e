namespace Devart.Shell;

public enum TextEditorType
{
    Text,
    Xml,
    Code,
    Hex,
    CodeForm,
    Json,
    Html,
    EntityMappingEditor,
    ExecPlan,
    Null,
    RawText,
    // Names the text editor service (024) uses for the same editors.
    TextEditor = Text,
    XmlEditor = Xml,
    Source = Code,
    HtmlPreview = Html
}
