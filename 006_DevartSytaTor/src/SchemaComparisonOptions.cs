using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor
{
  /// <summary>
  /// The options of a schema comparison, read and set by name (the script generators, the summary, the Generate Script
  /// export), each a switch, off unless its callers say otherwise. More groups can be added (the export's own), and a
  /// name is answered by the first group that has it.
  /// </summary>
  public class SchemaComparisonOptions : OptionGroupsContainer, ISchemaComparisonOptions
  {
    private static readonly string[] Off =
    {
      "CheckObjectExistence", "CompareServerObjects", "CompareSystemObjects", "DecryptEncryptedObjects", "DisableDependencyAnalysis",
      "ExcludeComments", "ExcludeDependencies", "ForceColumnOrder", "IgnoreAuthorization", "IgnoreChangeTracking",
      "IgnoreCheckConstraints", "IgnoreCollations", "IgnoreDataCompression", "IgnoreDatabaseObjectExtendedProperties",
      "IgnoreDefaultCollations", "IgnoreDefaultConstraints", "IgnoreEncryptionProperty", "IgnoreForeignKeys", "IgnoreFullTextSearch",
      "IgnoreIndexes", "IgnoreInsteadOfTriggers", "IgnorePermissions", "IgnorePrimaryKeys", "IgnoreQuotedIdentifierAndANSINulls",
      "IgnoreReplicatedProcedures", "IgnoreReplicatedRoles", "IgnoreReplicatedSchemas", "IgnoreReplicatedTables",
      "IgnoreReplicationTriggers", "IgnoreSignatures", "IgnoreStatistics", "IgnoreTableDMLTriggers", "IgnoreUniqueKeys",
      "IgnoreUserDefaultSchema", "IncludeDatabaseNameInScript", "IncludeFilesAndFilegroups", "IncludePrintComments",
      "IncludeUseDatabase", "IsPartOfScript", "PureScript", "UseCreateOrAlter", "UseSubSchemaNamePrefix"
    };

    /// <summary>On by default: the callers' defaults (UseSchemaNamePrefix, IncludeSetNoExec) and what the plain script's tuning turns off.</summary>
    private static readonly string[] On =
    {
      "CheckInconsistency", "ExecuteAsSingleTransaction", "GenerateScriptHeader", "IgnoreCase", "IgnoreComments", "IgnoreWhiteSpace",
      "IncludeSetNoExec", "SetDelimiter", "UseDelimiter", "UseSchemaNamePrefix"
    };

    public SchemaComparisonOptions()
    {
      var group = new SimpleOptionGroup();
      foreach (string name in Off)
        group.AddOption(name, false);
      foreach (string name in On)
        group.AddOption(name, true);
      RegisterOptionGroup(group);
    }
  }
}
