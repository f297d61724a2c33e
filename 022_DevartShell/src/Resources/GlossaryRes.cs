/*
 * Short interface words, captions and file-dialog filters, each returned as a fixed English
 * literal by a get-only static property. Names are plain keys, so two properties may hold the same
 * text and still stay independent. Several groups follow conventions of the Windows Forms controls
 * that display them: a leading ampersand in button text marks the access key, and the *FileFilter
 * entries use the pipe-separated description|pattern form that FileDialog.Filter parses. Only
 * QuantitiesOf and Warning carry placeholders and must be formatted before display.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Common words of the user interface (missing resource data, written as plain English text).
  /// </summary>
  public static class GlossaryRes
  {
    /// <summary>
    /// The ampersand makes the following letter the access key, so Alt+Y activates a button showing
    /// YesButton; a literal ampersand would have to be written as two.
    /// </summary>
    public static string YesButton { get { return "&Yes"; } }
    public static string NoButton { get { return "&No"; } }
    // Keys the shell controls (024) use.
    public static string Alpha { get { return "Alpha"; } }
    public static string Beta { get { return "Beta"; } }
    public static string CTP { get { return "CTP"; } }
    /// <summary>
    /// CancelButton and CancelButtonText both return Cancel with no ampersand, unlike YesButton and
    /// NoButton, so a button showing either of them gets no access key.
    /// </summary>
    public static string CancelButton { get { return "Cancel"; } }
    public static string CancelButtonText { get { return "Cancel"; } }
    public static string Default { get { return "Default"; } }
    public static string FinishBtnText { get { return "Finish"; } }
    public static string General { get { return "General"; } }
    public static string OkButton { get { return "OK"; } }
    /// <summary>
    /// Composite format with two arguments placed in order: string.Format(QuantitiesOf, 3, 10)
    /// gives "3 of 10".
    /// </summary>
    public static string QuantitiesOf { get { return "{0} of {1}"; } }
    public static string Ready { get { return "Ready"; } }
    public static string Text { get { return "Text"; } }
    public static string Transparent { get { return "Transparent"; } }
    /// <summary>
    /// FileDialog.Filter splits this on the pipes into description/pattern pairs and throws an
    /// ArgumentException when the parts do not pair up, so each description must stay followed by
    /// its pattern. TextFileFilter and PlainTextFileFilter return the same text.
    /// </summary>
    public static string TextFileFilter { get { return "Text files (*.txt)|*.txt|All files (*.*)|*.*"; } }
    // Keys the parts (003, 005, 006, 007, 010, 012, 015, 020, 021) use.
    public static string AbortButton { get { return "&Abort"; } }
    /// <summary>
    /// Within one pattern several extensions are separated by semicolons, so the first pair here
    /// matches both .mdb and .accdb files.
    /// </summary>
    public static string AccessFileFilter { get { return "Microsoft Access databases (*.mdb;*.accdb)|*.mdb;*.accdb|All files (*.*)|*.*"; } }
    public static string Algorytm { get { return "Algorytm"; } }
    public static string AllowNulls { get { return "Allow nulls"; } }
    /// <summary>
    /// AnyFileFilter holds a single pair, and every other *FileFilter entry in this class ends with
    /// this same pair, so each dialog can also list all files.
    /// </summary>
    public static string AnyFileFilter { get { return "All files (*.*)|*.*"; } }
    public static string Assembly { get { return "Assembly"; } }
    public static string BinaryFileFilter { get { return "Binary files (*.bin)|*.bin|All files (*.*)|*.*"; } }
    public static string BitmapFileFilter { get { return "Bitmap images (*.bmp)|*.bmp|All files (*.*)|*.*"; } }
    public static string CheckConstraint { get { return "Check constraint"; } }
    public static string Class { get { return "Class"; } }
    public static string Columns { get { return "Columns"; } }
    public static string Comments { get { return "Comments"; } }
    public static string Constraints { get { return "Constraints"; } }
    public static string CsvFileFilter { get { return "CSV files (*.csv)|*.csv|All files (*.*)|*.*"; } }
    public static string Data { get { return "Data"; } }
    public static string DataType { get { return "Data type"; } }
    public static string Database { get { return "Database"; } }
    public static string Databases { get { return "Databases"; } }
    public static string Date { get { return "Date"; } }
    public static string DateTime { get { return "Date time"; } }
    public static string DbfFileFilter { get { return "DBF files (*.dbf)|*.dbf|All files (*.*)|*.*"; } }
    /// <summary>
    /// DeployButton, OpenButton, SaveButton, AbortButton, RetryButton and IgnoreButton all put the
    /// ampersand before their first letter, giving the access keys D, O, S, A, R and I.
    /// </summary>
    public static string DeployButton { get { return "&Deploy"; } }
    public static string Direction { get { return "Direction"; } }
    public static string Duration { get { return "Duration"; } }
    public static string Enabled { get { return "Enabled"; } }
    public static string Error { get { return "Error"; } }
    public static string Event { get { return "Event"; } }
    public static string Excel2007FileFilter { get { return "Excel 2007 workbooks (*.xlsx)|*.xlsx|All files (*.*)|*.*"; } }
    public static string ExcelFileFilter { get { return "Excel workbooks (*.xls)|*.xls|All files (*.*)|*.*"; } }
    public static string File { get { return "File"; } }
    public static string ForeignKey { get { return "Foreign key"; } }
    public static string HtmlFileFilter { get { return "HTML files (*.html;*.htm)|*.html;*.htm|All files (*.*)|*.*"; } }
    public static string IgnoreAllErrors { get { return "Ignore all errors"; } }
    public static string IgnoreButton { get { return "&Ignore"; } }
    public static string IlmPolicy { get { return "Ilm policy"; } }
    /// <summary>
    /// A dialog's FilterIndex counts pairs from 1, so with ImageFileFilter index 1 selects the list
    /// of image patterns and index 2 the all-files pattern.
    /// </summary>
    public static string ImageFileFilter { get { return "Image files (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.ico)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.ico|All files (*.*)|*.*"; } }
    public static string IndexOrganizationInfo { get { return "Index organization info"; } }
    public static string Indexes { get { return "Indexes"; } }
    public static string JsonFileFilter { get { return "JSON files (*.json)|*.json|All files (*.*)|*.*"; } }
    public static string Key { get { return "Key"; } }
    public static string Keys { get { return "Keys"; } }
    public static string LogFileFilter { get { return "Log files (*.log)|*.log|All files (*.*)|*.*"; } }
    public static string Name { get { return "Name"; } }
    public static string OpenButton { get { return "&Open"; } }
    public static string Output { get { return "Output"; } }
    public static string PartitionInfo { get { return "Partition info"; } }
    public static string Partitioned { get { return "Partitioned"; } }
    public static string PdfFileFilter { get { return "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*"; } }
    public static string PlainTextFileFilter { get { return "Text files (*.txt)|*.txt|All files (*.*)|*.*"; } }
    public static string Primary { get { return "Primary"; } }
    public static string PrimaryKey { get { return "Primary key"; } }
    public static string Query { get { return "Query"; } }
    public static string RetryButton { get { return "&Retry"; } }
    public static string RichTextFileFilter { get { return "Rich text files (*.rtf)|*.rtf|All files (*.*)|*.*"; } }
    public static string SaveButton { get { return "&Save"; } }
    public static string Schema { get { return "Schema"; } }
    public static string Server { get { return "Server"; } }
    public static string Source { get { return "Source"; } }
    public static string Status { get { return "Status"; } }
    public static string Table { get { return "Table"; } }
    public static string Target { get { return "Target"; } }
    public static string Triggers { get { return "Triggers"; } }
    public static string Type { get { return "Type"; } }
    public static string Udf { get { return "Udf"; } }
    public static string Unique { get { return "Unique"; } }
    public static string UniqueKey { get { return "Unique key"; } }
    public static string User { get { return "User"; } }
    public static string Value { get { return "Value"; } }
    public static string ViewOptions { get { return "View options"; } }
    /// <summary>
    /// Warning, unlike its neighbours, is a format string with one placeholder and returns the same
    /// text as ErrorsRes.WarningText; shown unformatted it would display the braces.
    /// </summary>
    public static string Warning { get { return "Warning: {0}"; } }
    public static string XmlFileFilter { get { return "XML files (*.xml)|*.xml|All files (*.*)|*.*"; } }
    // Keys the parts (003, 007, 020) use.
    public static string AggregateFunctionAF { get { return "Aggregate function AF"; } }
    public static string AssemblyScalarFunctionFS { get { return "Assembly scalar function FS"; } }
    public static string AssemblyTableValuedFunctionFT { get { return "Assembly table valued function FT"; } }
    public static string Column { get { return "Column"; } }
    public static string InlineTableValuedFunctionIF { get { return "Inline table valued function IF"; } }
    public static string Objects { get { return "Objects"; } }
    public static string ScalarFunctionFN { get { return "Scalar function FN"; } }
    public static string TableValuedFunctionTF { get { return "Table valued function TF"; } }
  }
}
