/*
 * Supplies fixed English texts for SQL Server object properties, wizard pages, command-line
 * options and debugger errors. Each text comes from a static read-only property that returns the
 * same literal on every read. Nothing is stored or initialised, so there is no shared state and no
 * call order. A caller reads a property and shows it, or passes it with arguments to string.Format
 * when it holds placeholders. Most texts are built from the property name: the words of the
 * segment after the last underscore, with every word after the first lowercased. Several names and
 * texts repeat ones in the other text classes, but each class returns its own literal.
 */
namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// Texts of parts 007, 011, 021 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class MsSqlSR
  {
    /// <summary>
    /// A getter with no backing field: reading it allocates nothing, cannot throw, and yields the
    /// same text every time, so callers may cache it or read it again freely.
    /// </summary>
    public static string ActivationStatus { get { return "Activation status"; } }
    public static string Address { get { return "Address"; } }
    public static string AllPartitions { get { return "All partitions"; } }
    public static string Anonymous { get { return "Anonymous"; } }
    public static string AssemblyPermission { get { return "Assembly permission"; } }
    public static string AssemblyVisible { get { return "Assembly visible"; } }
    /// <summary>
    /// The same name and text also exist in SR; editing the text here leaves SR's copy unchanged,
    /// so screens that use the two classes can drift apart.
    /// </summary>
    public static string BackupFinishPage_BackupFailMsg { get { return "Backup fail msg"; } }
    public static string BackupFinishPage_BackupSuccessMsg { get { return "Backup success msg"; } }
    public static string BaseObjectName { get { return "Base object name"; } }
    public static string BaseObjectType { get { return "Base object type"; } }
    public static string BrokerInstance { get { return "Broker instance"; } }
    public static string CertificateOwnerName { get { return "Certificate owner name"; } }
    public static string ChangeTracking { get { return "Change tracking"; } }
    public static string CommandLineBackupArgument { get { return "Command line backup argument"; } }
    public static string CommandLineOptionBackupDatabase { get { return "Command line option backup database"; } }
    public static string CommandLineOptionOutputFile { get { return "Command line option output file"; } }
    public static string CommandLineOptionProjectFile { get { return "Command line option project file"; } }
    /// <summary>
    /// The text drops everything before the underscore:
    /// CommandLineProvider_SchemaExportOperationDescription keeps only
    /// SchemaExportOperationDescription, split into "Schema export operation description".
    /// </summary>
    public static string CommandLineProvider_SchemaExportOperationDescription { get { return "Schema export operation description"; } }
    public static string CompatibilityLevel { get { return "Compatibility level"; } }
    public static string ContractName { get { return "Contract name"; } }
    public static string CreateDate { get { return "Create date"; } }
    public static string DatabaseBrockerEnabled { get { return "Database brocker enabled"; } }
    public static string DatabaseEncrypted { get { return "Database encrypted"; } }
    /// <summary>
    /// Acronyms in the name are lowercased like other words, so Ddl becomes "ddl" in the text.
    /// </summary>
    public static string DatabaseExportWizardDdlExportingDatabase { get { return "Database export wizard ddl exporting database"; } }
    public static string DatabaseFullText { get { return "Database full text"; } }
    public static string DatabaseIsAutoCleanup { get { return "Database is auto cleanup"; } }
    public static string DatabaseRetentionPeriod { get { return "Database retention period"; } }
    public static string DatabaseUserAccess { get { return "Database user access"; } }
    /// <summary>
    /// A composite format string with two slots: string.Format(text, "Attach", 5) gives "Native
    /// method call: Attach 5". Passing only one argument makes string.Format throw FormatException,
    /// because nothing fills {1}.
    /// </summary>
    public static string DebuggerError_NativeMethodCall { get { return "Native method call: {0} {1}"; } }
    /// <summary>
    /// No placeholder, so string.Format ignores any arguments passed with it and returns the text
    /// unchanged.
    /// </summary>
    public static string DebuggerError_ServerVersionNotSupported { get { return "Server version not supported"; } }
    public static string DefaultSchemaName { get { return "Default schema name"; } }
    public static string Disabled { get { return "Disabled"; } }
    public static string Encrypted { get { return "Encrypted"; } }
    public static string EncryptedByMasterKey { get { return "Encrypted by master key"; } }
    public static string EncryptionType { get { return "Encryption type"; } }
    public static string EndDate { get { return "End date"; } }
    public static string EventNotificationScope { get { return "Event notification scope"; } }
    public static string ExecuteContext { get { return "Execute context"; } }
    public static string FanIn { get { return "Fan in"; } }
    public static string FileDesNotExistVerify { get { return "File des not exist verify"; } }
    public static string Filegroup { get { return "Filegroup"; } }
    public static string FullTextCatalogAccentSensitivity { get { return "Full text catalog accent sensitivity"; } }
    public static string FullTextCatalogFilegroup { get { return "Full text catalog filegroup"; } }
    public static string FullTextCatalogPath { get { return "Full text catalog path"; } }
    public static string FunctionType { get { return "Function type"; } }
    public static string GenerateScriptMenuText { get { return "Generate script menu text"; } }
    public static string GenerateScriptMenuTooltip { get { return "Generate script menu tooltip"; } }
    public static string HasUserFileGroup { get { return "Has user file group"; } }
    public static string InputType { get { return "Input type"; } }
    /// <summary>
    /// Masterkey has no inner capital, so the text keeps "masterkey" as one word, while LifeTime
    /// below splits into "Life time".
    /// </summary>
    public static string IsMasterkey { get { return "Is masterkey"; } }
    public static string IsRightBoundary { get { return "Is right boundary"; } }
    public static string Issuer { get { return "Issuer"; } }
    public static string KeyPath { get { return "Key path"; } }
    public static string KeyStoreProvider { get { return "Key store provider"; } }
    public static string LifeTime { get { return "Life time"; } }
    public static string LocalServiceName { get { return "Local service name"; } }
    public static string LoginName { get { return "Login name"; } }
    public static string MaxQueueReaders { get { return "Max queue readers"; } }
    public static string MirrorAddress { get { return "Mirror address"; } }
    public static string ModifyDate { get { return "Modify date"; } }
    public static string NotForReplication { get { return "Not for replication"; } }
    public static string OutOfDate { get { return "Out of date"; } }
    public static string PartitionFunctionName { get { return "Partition function name"; } }
    public static string PoisonMessageHandling { get { return "Poison message handling"; } }
    public static string Principal { get { return "Principal"; } }
    public static string PriorityLevel { get { return "Priority level"; } }
    public static string ProcedureDatabase { get { return "Procedure database"; } }
    public static string ProcedureName { get { return "Procedure name"; } }
    public static string ProcedureSchema { get { return "Procedure schema"; } }
    public static string QueueName { get { return "Queue name"; } }
    public static string QueueSchema { get { return "Queue schema"; } }
    public static string RemoteService { get { return "Remote service"; } }
    public static string RemoteServiceName { get { return "Remote service name"; } }
    public static string Retention { get { return "Retention"; } }
    public static string SchemaBound { get { return "Schema bound"; } }
    /// <summary>
    /// These three names all return the bare word "Text", because only the last segment is kept, so
    /// any controls given them show the same caption. Two of them are also declared in ProviderSR
    /// with the same value.
    /// </summary>
    public static string SchemaExportConnectionPage_gbTemplate_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbDatabase_Text { get { return "Text"; } }
    public static string SchemaExportObjectsPage_lbChoose_Text { get { return "Text"; } }
    /// <summary>
    /// The underscore here separates SchemaExport from ServerNotSupported, so only the latter
    /// becomes the text.
    /// </summary>
    public static string SchemaExport_ServerNotSupported { get { return "Server not supported"; } }
    public static string SectionsCount { get { return "Sections count"; } }
    /// <summary>
    /// Also declared in ProviderSR with the same text; the two are separate literals, so changing
    /// one does not change the other.
    /// </summary>
    public static string SelectSchemaToExport { get { return "Select schema to export"; } }
    public static string SequenceCurrentValue { get { return "Sequence current value"; } }
    public static string ServiceName { get { return "Service name"; } }
    /// <summary>
    /// The same name and text appear in SR; renaming this property means updating every caller that
    /// names it in this class.
    /// </summary>
    public static string ShemaExportWizardDdlExportingSchema { get { return "Shema export wizard ddl exporting schema"; } }
    public static string SqlGenerateScriptAsOptionPage { get { return "Sql generate script as option page"; } }
    public static string StartDate { get { return "Start date"; } }
    public static string Subject { get { return "Subject"; } }
    public static string SummaryClustered { get { return "Summary clustered"; } }
    public static string SummaryFileGroup { get { return "Summary file group"; } }
    public static string SummaryFillFactor { get { return "Summary fill factor"; } }
    public static string SummarySystemNamed { get { return "Summary system named"; } }
    public static string TargetService { get { return "Target service"; } }
    public static string UnableAttachDebugger { get { return "Unable attach debugger"; } }
    public static string Validation { get { return "Validation"; } }
    public static string WarningExecuteToSchema { get { return "Warning execute to schema"; } }
    public static string XmlSchemaCollectionName { get { return "Xml schema collection name"; } }
    /// <summary>
    /// The last two labels share the words "Xml schema collection"; neither carries a placeholder,
    /// so nothing a caller passes is inserted into the returned text.
    /// </summary>
    public static string XmlSchemaCollectionSchemaName { get { return "Xml schema collection schema name"; } }
  }
}
