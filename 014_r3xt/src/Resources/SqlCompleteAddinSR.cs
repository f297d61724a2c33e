namespace Devart.SytaTor.SqlServer
{
    /// <summary>
    /// Texts of the add-in's settings that the warnings' option page names (missing resource class: plain text).
    /// </summary>
    internal static class SqlCompleteAddinSR
    {
        public static string TabsColorCaption => "Tabs Color";
    }
}
