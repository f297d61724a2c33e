/*
 * Holds the Access export settings: target file path, database password and whether to create the
 * table. They default to empty strings and true and are marked Persistent. Check rejects a null
 * path or password.
 */
using Devart.Shell;
using Devart.SytaTor.DataExport.Access;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Access
{
  public class AccessOptions : DbExportOptionGroup
  {
    private string _password = string.Empty;
    private string _path = string.Empty;
    private bool _createTable = true;

    // Methods
    protected internal override void Check()
    {
      // Passes each value together with its option name to ExportHelpers.ValidateNotNull.
      // CreateTable needs no check because a bool cannot be null.
      ExportHelpers.ValidateNotNull(this._path, "Options.Path");
      ExportHelpers.ValidateNotNull(this._password, "Options.Password");
    }

    // Properties
    [Persistent]
    public string Password
    {
      get
      {
        return this._password;
      }
      set
      {
        this._password = value;
      }
    }

    [Persistent]
    public string Path
    {
      get
      {
        return this._path;
      }
      set
      {
        this._path = value;
      }
    }

    [Persistent]
    public bool CreateTable
    {
      get
      {
        return this._createTable;
      }
      set
      {
        this._createTable = value;
      }
    }
  }
}
