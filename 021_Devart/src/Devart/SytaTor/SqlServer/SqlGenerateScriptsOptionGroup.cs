using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The Generate Script options of SQL Server (the group "SqlServerGenerateScriptsWizard" that the Generate Script
  /// option page shows and the `script` provider copies for its run).
  /// </summary>
  [OptionGroup(Name = "SqlServerGenerateScriptsWizard")]
  internal class SqlGenerateScriptsOptionGroup : SqlSchemaExportOptionGroup
  {
    public SqlGenerateScriptsOptionGroup()
    {
      optionGroup = "SqlServerGenerateScriptsWizard";
    }

    public override object Clone()
    {
      SqlGenerateScriptsOptionGroup clone = new SqlGenerateScriptsOptionGroup();
      CopyTo(clone);
      return clone;
    }
  }
}
