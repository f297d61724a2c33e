using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A full-text catalog: its filegroup, path, accent sensitivity, and whether it is the database's default.</summary>
  public class SqlFullTextCatalog : SqlDbObject
  {
    public SqlFullTextCatalog(string name, string database) : base("FullTextCatalog", name, database, null)
    {
    }

    public string Path { get; set; }

    public string Filegroup { get; set; }

    public bool AccentSensitivity { get; set; }

    public bool IsDefault { get; set; }

    protected override string Keyword => "FULLTEXT CATALOG";

    protected override string CreateClauses =>
      (string.IsNullOrEmpty(Filegroup) ? string.Empty : " ON FILEGROUP " + Quote(Filegroup)) +
      (string.IsNullOrEmpty(Path) ? string.Empty : " IN PATH " + Literal(Path)) +
      " WITH ACCENT_SENSITIVITY = " + OnOff(AccentSensitivity) + (IsDefault ? " AS DEFAULT" : string.Empty) + Authorization;
  }

  /// <summary>A full-text stoplist.</summary>
  public class SqlFullTextStopList : SqlDbObject
  {
    public SqlFullTextStopList(string name, string database) : base("FullTextStoplist", name, database, null)
    {
    }

    protected override string Keyword => "FULLTEXT STOPLIST";

    protected override string CreateClauses => Authorization;
  }

  /// <summary>A search property list of full-text search.</summary>
  public class SqlSearchPropertyList : SqlDbObject
  {
    public SqlSearchPropertyList(string name, string database) : base("SearchPropertyList", name, database, null)
    {
    }

    protected override string Keyword => "SEARCH PROPERTY LIST";

    protected override string CreateClauses => Authorization;
  }

  /// <summary>A partition function: the type it partitions by, its boundary values and on which side of them a boundary falls.</summary>
  public class SqlPartitionFunction : SqlDbObject
  {
    public SqlPartitionFunction(string name, string database) : base("PartitionFunction", name, database, null)
    {
    }

    public SqlColumnType InputType { get; set; }

    public string Collation { get; set; }

    public bool IsRightBoundary { get; set; }

    /// <summary>The boundary values as literals.</summary>
    public IList<string> BoundaryValues { get; } = new List<string>();

    /// <summary>The number of partitions: one more than the boundaries.</summary>
    public int SectionsCount => BoundaryValues.Count + 1;

    protected override string Keyword => "PARTITION FUNCTION";

    protected override string CreateClauses => "(" + InputType.GetTypeString(ServerInformation) +
      (string.IsNullOrEmpty(Collation) ? string.Empty : " COLLATE " + Collation) + ") AS RANGE " + (IsRightBoundary ? "RIGHT" : "LEFT") +
      " FOR VALUES (" + string.Join(", ", BoundaryValues) + ")";
  }

  /// <summary>A partition scheme: the function whose partitions it maps to filegroups.</summary>
  public class SqlPartitionScheme : SqlDbObject
  {
    public SqlPartitionScheme(string name, string database) : base("PartitionScheme", name, database, null)
    {
    }

    public string PartitionFunctionName { get; set; }

    /// <summary>The filegroup of every partition (ALL TO); null when each has its own.</summary>
    public string AllPartitions { get; set; }

    /// <summary>The filegroups of the partitions in order, when AllPartitions is null.</summary>
    public IList<string> FileGroups { get; } = new List<string>();

    public bool HasUserFileGroup => (AllPartitions != null ? new[] { AllPartitions } : FileGroups).Any(group => !string.Equals(group, "PRIMARY", StringComparison.OrdinalIgnoreCase));

    public bool IsDefault { get; set; }

    protected override string Keyword => "PARTITION SCHEME";

    protected override string CreateClauses => " AS PARTITION " + Quote(PartitionFunctionName) +
      (AllPartitions != null ? " ALL TO (" + Quote(AllPartitions) + ")" : " TO (" + QuotedList(FileGroups) + ")");
  }

  /// <summary>An assembly loaded into the database: its bits and what its code may reach.</summary>
  public class SqlAssembly : SqlDbObject
  {
    public SqlAssembly(string name, string database) : base("Assembly", name, database, null)
    {
    }

    public byte[] Content { get; set; }

    public bool Visible { get; set; } = true;

    public AssemblyPermission Permission { get; set; }

    protected override string Keyword => "ASSEMBLY";

    protected override string CreateClauses => Authorization + " FROM " + Binary(Content) + " WITH PERMISSION_SET = " +
      (Permission == AssemblyPermission.External_Access ? "EXTERNAL_ACCESS" : Permission == AssemblyPermission.Unsafe_Access ? "UNSAFE" : "SAFE");
  }

  /// <summary>An asymmetric key made by the server with an algorithm.</summary>
  public class SqlAsymmetricKey : SqlDbObject
  {
    public SqlAsymmetricKey(string name, string database) : base("AsymmetricKey", name, database, null)
    {
    }

    public string KeyAlgorithm { get; set; }

    /// <summary>How the private key is protected (the server's description).</summary>
    public string PrivateKeyEncryption { get; set; }

    protected override string Keyword => "ASYMMETRIC KEY";

    protected override string CreateClauses => Authorization + " WITH ALGORITHM = " + KeyAlgorithm;
  }

  /// <summary>A symmetric key, or the database master key, and what encrypts it.</summary>
  public class SqlSymmetricKey : SqlDbObject
  {
    public SqlSymmetricKey(string name, string database) : base("SymmetricKey", name, database, null)
    {
    }

    public string KeyAlgorithm { get; set; }

    /// <summary>What encrypts the key (CERTIFICATE [name], ASYMMETRIC KEY [name] ...).</summary>
    public string EncryptedBy { get; set; }

    public bool IsMasterKey { get; set; }

    public bool EncryptedByMasterKey { get; set; }

    protected override string Keyword => "SYMMETRIC KEY";

    protected override string CreateClauses => Authorization + " WITH ALGORITHM = " + KeyAlgorithm + " ENCRYPTION BY " + EncryptedBy;

    public override string GetDdlText(Devart.Shell.IOptionGroup options) => IsMasterKey ? "CREATE MASTER KEY ENCRYPTION BY " + EncryptedBy : base.GetDdlText(options);

    public override string GetDropText(Devart.Shell.IOptionGroup options) => IsMasterKey ? "DROP MASTER KEY" : base.GetDropText(options);
  }

  /// <summary>A certificate: its subject, issuer, validity and how its private key is kept.</summary>
  public class SqlCertificate : SqlDbObject
  {
    public enum CertificateEncryptionType
    {
      NoPrivateKey,
      EncryptedByMasterKey,
      EncryptedByPassword,
      EncryptedByServiceMasterKey
    }

    public SqlCertificate(string name, string database) : base("Certificate", name, database, null)
    {
    }

    public string Subject { get; set; }

    public string Issuer { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public CertificateEncryptionType EncryptionType { get; set; }

    protected override string Keyword => "CERTIFICATE";

    protected override string CreateClauses => Authorization + " WITH SUBJECT = " + Literal(Subject) +
      ", START_DATE = '" + StartDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "', EXPIRY_DATE = '" + EndDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
  }

  /// <summary>A column master key of Always Encrypted: where the key is kept.</summary>
  public class SqlColumnMasterKey : SqlDbObject
  {
    public SqlColumnMasterKey(string name, string database) : base("ColumnMasterKey", name, database, null)
    {
    }

    public string KeyStoreProviderName { get; set; }

    public string KeyPath { get; set; }

    protected override string Keyword => "COLUMN MASTER KEY";

    protected override string CreateClauses => " WITH (KEY_STORE_PROVIDER_NAME = " + Literal(KeyStoreProviderName) + ", KEY_PATH = " + Literal(KeyPath) + ")";
  }

  /// <summary>A column encryption key of Always Encrypted: its value encrypted by a column master key.</summary>
  public class SqlColumnEncryptionKey : SqlDbObject
  {
    public SqlColumnEncryptionKey(string name, string database) : base("ColumnEncryptionKey", name, database, null)
    {
    }

    public string ColumnMasterKeyName { get; set; }

    public string Algorithm { get; set; } = "RSA_OAEP";

    public byte[] EncryptedValue { get; set; }

    protected override string Keyword => "COLUMN ENCRYPTION KEY";

    protected override string CreateClauses => " WITH VALUES (COLUMN_MASTER_KEY = " + Quote(ColumnMasterKeyName) + ", ALGORITHM = '" + Algorithm +
      "', ENCRYPTED_VALUE = " + Binary(EncryptedValue) + ")";
  }

  /// <summary>A row-level security policy: its predicates and state.</summary>
  public class SqlSecurityPolicy : SqlDbObject
  {
    public SqlSecurityPolicy(string name, string database, string schemaName = "dbo") : base("SecurityPolicy", name, database, schemaName)
    {
    }

    /// <summary>The predicates as written (FILTER PREDICATE [dbo].[fn]([Col]) ON [dbo].[Table]).</summary>
    public IList<string> Predicates { get; } = new List<string>();

    public bool IsEnabled { get; set; } = true;

    public bool IsSchemaBound { get; set; } = true;

    public bool IsNotForReplication { get; set; }

    protected override string Keyword => "SECURITY POLICY";

    protected override string CreateClauses => (Predicates.Count == 0 ? string.Empty : "\r\n" + string.Join(",\r\n", Predicates.Select(p => "ADD " + p))) +
      "\r\nWITH (STATE = " + OnOff(IsEnabled) + ", SCHEMABINDING = " + OnOff(IsSchemaBound) + ")" + (IsNotForReplication ? " NOT FOR REPLICATION" : string.Empty);
  }

  /// <summary>What a plan guide matches: nothing, a module's statement, a batch's statement, or a parameterized form.</summary>
  public enum PlanGuideScopeType
  {
    None,
    OBJECT,
    SQL,
    TEMPLATE
  }

  /// <summary>A plan guide: the statement it matches in its scope and the hints it adds; made and dropped by system procedures.</summary>
  public class SqlPlanGuide : SqlDbObject
  {
    public SqlPlanGuide(string name, string database) : base("PlanGuide", name, database, null)
    {
    }

    public PlanGuideScopeType ScopeType { get; set; }

    public string Statement { get; set; }

    /// <summary>The module of an OBJECT guide, or the batch of an SQL guide.</summary>
    public string ModuleOrBatch { get; set; }

    public string Parameters { get; set; }

    public string Hints { get; set; }

    public bool IsDisabled { get; set; }

    protected override string Keyword => "PLAN GUIDE";

    protected override string CreateClauses => throw new NotSupportedException();

    private static string Argument(string value) => value == null ? "NULL" : Literal(value);

    public override string GetDdlText(Devart.Shell.IOptionGroup options)
    {
      return "EXEC sp_create_plan_guide @name = " + Literal(Name) + ", @stmt = " + Literal(Statement) + ", @type = N'" + ScopeType +
        "', @module_or_batch = " + Argument(ModuleOrBatch) + ", @params = " + Argument(Parameters) + ", @hints = " + Argument(Hints) +
        (IsDisabled ? "\r\nEXEC sp_control_plan_guide N'DISABLE', " + Literal(Name) : string.Empty);
    }

    public override string GetDropText(Devart.Shell.IOptionGroup options)
    {
      return "EXEC sp_control_plan_guide N'DROP', " + Literal(Name);
    }
  }
}
