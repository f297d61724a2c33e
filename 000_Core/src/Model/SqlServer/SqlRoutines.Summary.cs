using System;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>What a procedure's summary shows besides its name: its owner, when it was changed.</summary>
  public partial class SqlProcedure
  {
    /// <summary>The procedure's owner when it is not the schema's (null: the schema's owner).</summary>
    public string PrincipalName { get; set; }

    public DateTime ModifyDate { get; set; }
  }

  /// <summary>What a function's summary shows besides its name and type: its owner, when it was made and changed, whether its text is encrypted.</summary>
  public abstract partial class SqlFunction
  {
    /// <summary>The function's owner when it is not the schema's (null: the schema's owner).</summary>
    public string PrincipalName { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime ModifyDate { get; set; }

    public bool IsEncrypted { get; set; }
  }
}
