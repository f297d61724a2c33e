/*
 * Static accessors that each return the full text of one embedded resource, read anew on every
 * call with no caching. Several accessors read the same resource: ColumnIndexes2008Script,
 * ColumnIndexes2008CopyScript and ColumnIndexes2008AltScript share one file, as do
 * SysViews2012Part0Script and SysViews2012Part0CopyScript, and BaseStructureView2008Script,
 * BaseStructureView2012Script and BaseStructureView2008AltScript.
 */
using System.IO;

namespace Resources.Scripts
{
  internal static class ScriptResources
  {
    /// <summary>
    /// GetManifestResourceStream(Type, name) prefixes name with the type's namespace, so it looks
    /// up Resources.Scripts. followed by name; a missing resource yields a null stream, which makes
    /// the StreamReader constructor throw ArgumentNullException. Disposing the reader also closes
    /// the stream.
    /// </summary>
    private static string ReadResource(string name)
    {
      using (StreamReader reader = new StreamReader(
        System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ScriptResources), name)))
        return reader.ReadToEnd();
    }

    public static string ColumnIndexes2005Script() { return ReadResource("SQLiteColumnIndexes2005.sql"); }
    public static string SysTables2005Script() { return ReadResource("SQLiteSysTables2005.sql"); }
    public static string SysViews2005Part0Script() { return ReadResource("SQLiteSysViews2005_0.sql"); }
    public static string SysViews2005Part1Script() { return ReadResource("SQLiteSysViews2005_1.sql"); }
    public static string SysViews2005Part2Script() { return ReadResource("SQLiteSysViews2005_2.sql"); }
    public static string BaseStructureView2005Script() { return ReadResource("SQLiteBaseStructureView2005.sql"); }
    public static string ColumnIndexes2008Script() { return ReadResource("SQLiteColumnIndexes2008.sql"); }
    public static string SysTables2008Script() { return ReadResource("SQLiteSysTables2008.sql"); }
    public static string SysViews2008Part0Script() { return ReadResource("SQLiteSysViews2008_0.sql"); }
    public static string SysViews2008Part1Script() { return ReadResource("SQLiteSysViews2008_1.sql"); }
    public static string SysViews2008Part2Script() { return ReadResource("SQLiteSysViews2008_2.sql"); }
    public static string SysViews2012Part2Script() { return ReadResource("SQLiteSysViews2012_2.sql"); }
    public static string BaseStructureView2008Script() { return ReadResource("SQLiteBaseStructureView2008.sql"); }
    public static string ColumnIndexes2008CopyScript() { return ReadResource("SQLiteColumnIndexes2008.sql"); }
    public static string SysTables2012Script() { return ReadResource("SQLiteSysTables2012.sql"); }
    public static string SysViews2012Part0Script() { return ReadResource("SQLiteSysViews2012_0.sql"); }
    public static string SysViews2012Part1Script() { return ReadResource("SQLiteSysViews2012_1.sql"); }
    /// <summary>
    /// Despite the 2012 name, this reads the 2008 base-structure script.
    /// </summary>
    public static string BaseStructureView2012Script() { return ReadResource("SQLiteBaseStructureView2008.sql"); }
    public static string SysTables2014Script() { return ReadResource("SQLiteSysTables2014.sql"); }
    public static string ColumnIndexes2008AltScript() { return ReadResource("SQLiteColumnIndexes2008.sql"); }
    public static string SysTables2016Script() { return ReadResource("SQLiteSysTables2016.sql"); }
    public static string SysViews2012Part0CopyScript() { return ReadResource("SQLiteSysViews2012_0.sql"); }
    public static string SysViews2016Part1Script() { return ReadResource("SQLiteSysViews2016_1.sql"); }
    public static string BaseStructureView2008AltScript() { return ReadResource("SQLiteBaseStructureView2008.sql"); }
    public static string PredefinedTablesScript() { return ReadResource("SQLitePredefinedTables.sql"); }
    /// <summary>
    /// Returns plain text rather than SQL; every resource here is decoded with StreamReader's
    /// default UTF-8 and byte-order-mark detection.
    /// </summary>
    public static string StopWordsText() { return ReadResource("StopWords.txt"); }
  }
}
