/*
 * On first use of the class, the static constructor registers the DebuggerRequirements keyword
 * once with the common help tables, mapping it to 129 in the keyword table and to
 * "Debugger_Overview" in the web table.
 */
namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
  using System.Collections;
  using System.Collections.Generic;
  using Devart.Shell.Common;

  static internal class SpecialHelpKeywords
  {
    static public readonly string DebuggerRequirements = "Devart.SytaTor.Debugger.SqlServer.DebuggerRequirements";

    static SpecialHelpKeywords()
    {
      // Add help keywords tables
      CommonHelpKeywords.AddKeywordTable(new Hashtable { { DebuggerRequirements, 129 } });
      AddWebKeywordTables();
    }

    static private void AddWebKeywordTables()
    {
      // Add web help keywords tables
      CommonHelpKeywords.AddWebKeywordTable(new Dictionary<string, string> { { DebuggerRequirements, "Debugger_Overview" } });
    }
  }
}
