namespace Devart.Shell;

public enum TextEditorType
{
    Text,
    Xml,
    Code,
    Hex,
    CodeForm,
    Json,
    Html
}
