using System;
using System.Text.RegularExpressions;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>
  /// A SQL Server view: its definition as the server keeps it (CREATE VIEW ... AS SELECT ...), its owner, dates and
  /// statistics. Its CREATE script is the definition, ALTER the definition with ALTER in place of CREATE.
  /// </summary>
  public class SqlView : DbObject, IDbView
  {
    /// <summary>The statement's CREATE (or CREATE OR ALTER), after the leading white space and comments (kept in group 1).</summary>
    private static readonly Regex CreateKeyword = new Regex(@"^((?>\s|--[^\r\n]*|/\*[\s\S]*?\*/)*)CREATE(?:\s+OR\s+ALTER)?\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    private DbObjectCollection statistics;

    public SqlView(string name, string database, string schemaName = "dbo")
      : base("View", name, database, schemaName)
    {
    }

    /// <summary>The view's definition (CREATE VIEW [dbo].[Name] AS SELECT ...).</summary>
    public string Source { get; set; }

    /// <summary>The view's owner when it is not the schema's (null: the schema's owner).</summary>
    public string PrincipalName { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime ModifyDate { get; set; }

    /// <summary>WITH ENCRYPTION: the server gives no definition.</summary>
    public bool IsEncrypted { get; set; }

    /// <summary>The statistics of the view's columns.</summary>
    public DbObjectCollection Statistics => statistics ?? (statistics = new DbObjectCollection(this, "Statistics", "Statistics"));

    public override string NameWithSchema => SqlTable.Names.Build(SqlTable.Quote(SchemaName), SqlTable.Quote(Name));

    public override string FullName => SqlTable.Names.Build(SqlTable.Quote(Owner), SqlTable.Quote(SchemaName), SqlTable.Quote(Name));

    public override string GetDdlText(IOptionGroup options)
    {
      return Source;
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "DROP VIEW " + NameWithSchema;
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      return Source == null ? null : CreateKeyword.Replace(Source, "${1}ALTER", 1);
    }
  }
}
