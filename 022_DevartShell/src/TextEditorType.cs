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
    HtmlPreview = Html,
    // Names the parts (003, 005, 008, 015) use for the same editors: the SQL editors are the code editor (SQLEditor the
    // code editor form, which its callers cast to ICodeEditorForm).
    CodeEditor = Code,
    Sql = Code,
    Standard = Code,
    ScriptEditor = Code,
    SQLEditor = CodeForm,
    HexEditor = Hex,
    JSON = Json,
    XML = Xml,
    Default = Text,
    Hybrid = Text,
    // Editors of the host (017, 019), which its own text editor service makes.
    FindResults = 20,
    HistoryConsole,
    SSMS,
    SQL_npgsql
}
