/*
 * Builds the help keyword for the execution history options page and registers its web keyword
 * mapping in the static constructor, so the table entry exists once the keyword field is first
 * read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionHistory
{
  internal static class ExecutionHistoryHelpKeywords
  {
    public static readonly string ExecutionHistoryOptions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ExecutionHistoryHelpKeywords()
    {
      // Namespace plus Type.Delimiter gives
      // "Devart.SytaTor.ExecutionHistory.ExecutionHistoryOptions".
      ExecutionHistoryOptions = typeof(ExecutionHistoryHelpKeywords).Namespace + Type.Delimiter + "ExecutionHistoryOptions";
      InitWebKeywordTable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitWebKeywordTable()
    {
      CommonHelpKeywords.AddWebKeywordTable(new Dictionary<string, string>
      {
        {ExecutionHistoryOptions, "execution_history"}
      });
    }
  }
}
