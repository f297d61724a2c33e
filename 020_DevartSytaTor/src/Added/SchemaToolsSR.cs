namespace Devart.SytaTor
{
  /// <summary>Texts of the schema tools' module: a property per key the code uses.</summary>
  internal static class SchemaToolsSR
  {
    public static string CopyDatabasesCmdText => "Copy Databases...";

    public static string CopyDatabasesCmdToolTip => "Copy databases from one server to another";

    public static string PleaseWaitForOperation => "Please wait while the operation completes.";
  }
}
