using System;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A SQL Server login with a password: its SID, its password (or the password's hash) and the password policy it keeps.</summary>
  public class SqlLogin : DbObject
  {
    public SqlLogin(string name) : base("Login", name, null, null)
    {
    }

    /// <summary>The login's security identifier as a binary literal (0x...); empty: the server makes one.</summary>
    public string SID { get; set; }

    public string Password { get; set; }

    /// <summary>Password is the hash the server keeps, not the password.</summary>
    public bool IsPasswordHashed { get; set; }

    public bool PasswordMustBeChanged { get; set; }

    public bool NeedCheckExpiration { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => SqlTable.Quote(Name);

    /// <summary>CREATE LOGIN ... WITH PASSWORD; a password that must be changed needs the policy and its expiration checked.</summary>
    public override string GetDdlText(IOptionGroup options)
    {
      string password = IsPasswordHashed ? (string.IsNullOrEmpty(Password) ? "0x" : Password) + " HASHED" : SqlDbObject.Literal(Password ?? string.Empty);
      return "CREATE LOGIN " + NameWithSchema + " WITH PASSWORD = " + password + (PasswordMustBeChanged ? " MUST_CHANGE" : string.Empty) +
        (string.IsNullOrEmpty(SID) ? string.Empty : ", SID = " + SID) + ", CHECK_EXPIRATION = " + SqlDbObject.OnOff(NeedCheckExpiration) +
        (PasswordMustBeChanged ? ", CHECK_POLICY = ON" : string.Empty);
    }

    public override string GetDropText(IOptionGroup options) => "DROP LOGIN " + NameWithSchema;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>What the script generator leaves out of INSERT and marks in its comments.</summary>
  public partial class SqlColumn
  {
    /// <summary>GENERATED ALWAYS ... HIDDEN (a period column of a temporal table): SQL Server fills it.</summary>
    public bool IsHidden { get; set; }

    /// <summary>The table's ROWGUIDCOL.</summary>
    public bool IsRowGuid { get; set; }
  }
}
