using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The Generate Script As options of SQL Server (the group "SqlServerGenerateScriptAs" that the Generate Script option
  /// page shows and the module copies for each Generate Script As run).
  /// </summary>
  [OptionGroup(Name = "SqlServerGenerateScriptAs")]
  internal class SqlGenerateScriptAsOptionGroup : SqlSchemaExportOptionGroup
  {
    public SqlGenerateScriptAsOptionGroup()
    {
      optionGroup = "SqlServerGenerateScriptAs";
    }

    public override object Clone()
    {
      SqlGenerateScriptAsOptionGroup clone = new SqlGenerateScriptAsOptionGroup();
      CopyTo(clone);
      return clone;
    }
  }
}
