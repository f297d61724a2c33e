/*
 * Writes rows into a Microsoft Access table over OLE DB. BeginExport checks every column type
 * against a static type map, creates the database file if it is missing and opens a connection. It
 * then optionally creates the table and derives a parameterized INSERT from a SELECT over the
 * exported columns, remembering which parameter belongs to each column index. RowExport fills
 * those parameters from one row's values and runs the insert, so it needs BeginExport first.
 * EndExport releases the command and connection. The type map serves both the pre-check and the
 * CREATE TABLE column types.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using System.Collections.Generic;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Access;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Access
{
  public class AccessExport : ExportBase<AccessOptions>
  {
    private OleDbConnection _connection;
    private OleDbCommand _insertCommand;
    private bool _isNewFile;
    /// <summary>
    /// Shared by all instances and filled once in the static constructor. Any column type missing
    /// here makes BeginExport throw before a file or connection is touched.
    /// </summary>
    private static Dictionary<Type, string> _mappedType;
    private Dictionary<int, OleDbParameter> _parameters;

    static AccessExport()
    {
      _mappedType = new Dictionary<Type, string>();
      _mappedType.Add(typeof (byte), "BYTE");
      _mappedType.Add(typeof (string), "LONGTEXT");
      _mappedType.Add(typeof (short), "SMALLINT");
      _mappedType.Add(typeof (int), "INTEGER");
      _mappedType.Add(typeof (long), "NUMERIC");
      _mappedType.Add(typeof (double), "DOUBLE");
      _mappedType.Add(typeof (float), "SINGLE");
      _mappedType.Add(typeof (bool), "BIT");
      _mappedType.Add(typeof (byte[]), "LONGBINARY");
      _mappedType.Add(typeof (DateTime), "DATETIME");
      // DateTimeOffset is added only when the helper reports it available, and then shares
      // DATETIME with DateTime.
      if (DateTimeUtils.IsDateTimeOffsetSupported)
      {
        _mappedType.Add(DateTimeUtils.GetDateTimeOffsetType(), "DATETIME");
      }
      _mappedType.Add(typeof (decimal), "NUMBER");
      _mappedType.Add(typeof (TimeSpan), "TEXT(50)");
      _mappedType.Add(typeof (char), "TEXT(1)");
      _mappedType.Add(typeof (Guid), "TEXT(36)");
    }

    protected override void BeginExport()
    {
      for (int i = 0; i < this.MetaData.Count; i++)
      {
        ColumnInfo info = this.MetaData[i];
        if (!_mappedType.ContainsKey(info.DataType))
        {
          throw new ArgumentException(DataExportImportSR.UnknownDataType);
        }
      }
      // The existence check happens before connecting, and only a file created by this call gets a
      // password set below.
      this._isNewFile = !AccessFile.Exists(this.Options.Path);
      if (this._isNewFile)
      {
        new AccessFile().Create(this.Options.Path);
      }
      this._connection = new OleDbConnection(BuildConnectionString(
        "Microsoft.Jet.OLEDB.4.0", this.Options.Path, this.Options.Password));
      // If the Jet provider throws InvalidOperationException, a second connection using the ACE
      // provider is tried. If that also fails, both error messages go into one MessageException.
      try
      {
        this._connection.Open();
      }
      catch (InvalidOperationException ex)
      {
        //try to open ole connection again with another parameter
        try
        {
          this._connection = new OleDbConnection(BuildConnectionString(
            "Microsoft.ACE.OLEDB.12.0", this.Options.Path, this.Options.Password));
          this._connection.Open();
        }
        catch (InvalidOperationException e)
        {
          throw new MessageException(string.Format(CultureInfo.CurrentCulture, 
            DataExportImportSR.CannotOpenOleDb, ex.Message, e.Message));
        }
      }
      try
      {
        // Runs only for a newly created file with a non-empty password. An existing file's
        // password is never changed.
        if (this._isNewFile && ((this.Options.Password != null) && (this.Options.Password.Length > 0)))
        {
          OleDbCommand passwordCommand = this._connection.CreateCommand();
          passwordCommand.CommandText = string.Format(CultureInfo.InvariantCulture, 
            "ALTER DATABASE PASSWORD [{0}] []", this.Options.Password);
          passwordCommand.ExecuteNonQuery();
        }
        OleDbCommand command = new OleDbCommand();
        command.CommandType = CommandType.Text;
        command.Connection = this._connection;
        string str = (string) this.Destination;
        // Wraps the name in backticks unless it already starts and ends with one; for example,
        // Orders becomes `Orders`.
        if (!(str.StartsWith("`", StringComparison.Ordinal) && str.EndsWith("`", StringComparison.Ordinal)))
        {
          str = "`" + str + "`";
        }
        if (this.Options.CreateTable)
        {
          command.CommandText = this.CreateTableCommandText(str);
          command.ExecuteNonQuery();
        }
        this._insertCommand = new OleDbCommand();
        // The command builder reads the table through this SELECT and generates the INSERT.
        // Backtick quoting keeps its names in the same style as the SELECT.
        OleDbCommandBuilder builder = new OleDbCommandBuilder(new OleDbDataAdapter(this.GetSelectCommand(str), this._connection));
        builder.QuotePrefix = "`";
        builder.QuoteSuffix = "`";
        this._insertCommand.Connection = this._connection;
        this._insertCommand = builder.GetInsertCommand();
        this._parameters = new Dictionary<int, OleDbParameter>();
        // Links each metadata index j to the INSERT parameter whose SourceColumn equals the
        // column's export name, ignoring case. A column with no matching parameter gets no entry
        // and is skipped by RowExport.
        for (int j = 0; j < this.MetaData.Count; j++)
        {
          DataColumnMapping columnMapping = this.MetaData[this.MetaData[j]];
          OleDbParameter parameter = null;
          for (int k = 0; k < this._insertCommand.Parameters.Count; k++)
          {
            OleDbParameter candidate = this._insertCommand.Parameters[k];
            if (string.Compare(candidate.SourceColumn, columnMapping.ExportColumnName, StringComparison.OrdinalIgnoreCase) == 0)
            {
              parameter = candidate;
              break;
            }
          }
          if (parameter != null)
          {
            this._parameters.Add(j, parameter);
          }
        }
      }
      catch
      {
        // If anything fails after the connection opened, it is closed before the exception is
        // rethrown.
        this._connection.Close();
        throw;
      }
    }

    protected override void RowExport(object[] values)
    {
      for (int i = 0; i < values.Length; i++)
      {
        // Values are matched to metadata by position, so values[i] goes to the parameter recorded
        // for column i.
        if (this._parameters.ContainsKey(i))
        {
          OleDbParameter parameter = this._parameters[i];
          object value = values[i];
          if (value != null)
          {
            Type type = value.GetType();
            // TimeSpan, Guid and DateTimeOffset are sent as their ToString text, which fits the
            // TEXT columns the type map gives the first two. A null value becomes DBNull.Value.
            if ((type == typeof(TimeSpan)) || (type == typeof(Guid)) || DateTimeUtils.IsDateTimeOffset(type))
            {
              parameter.Value = value.ToString();
            }
            else
            {
              parameter.Value = value;
            }
          }
          else
          {
            parameter.Value = DBNull.Value;
          }
        }
      }
      // Runs one INSERT per row.
      this._insertCommand.ExecuteNonQuery();
    }

    protected override void EndExport()
    {
      // The null checks let this run even when BeginExport stopped before creating the command or
      // connection.
      if (this._insertCommand != null)
      {
        this._insertCommand.Dispose();
      }
      if (this._connection != null)
      {
        this._connection.Close();
        this._connection.Dispose();
      }
      base.EndExport();
    }

    /// <summary>
    /// A null path or password becomes an empty string. The result holds the provider, data source,
    /// database password and Mode value.
    /// </summary>
    private static string BuildConnectionString(string provider, string path, string password)
    {
      OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
      builder.Provider = provider;
      builder.DataSource = path ?? string.Empty;
      builder["Jet OLEDB:Database Password"] = password ?? string.Empty;
      builder["Mode"] = 12;
      return builder.ConnectionString;
    }

    private string GetSelectCommand(string tableName)
    {
      StringBuilder builder = new StringBuilder();
      // Builds a backtick-quoted column list. For example, columns Id and Name with table `T` give
      // SELECT `Id`, `Name` FROM `T`.
      for (int i = 0; i < this.MetaData.Count; i++)
      {
        if (i == (this.MetaData.Count - 1))
        {
          builder.AppendFormat(CultureInfo.InvariantCulture, "`{0}`", this.MetaData[i].ColumnName);
        }
        else
        {
          builder.AppendFormat(CultureInfo.InvariantCulture, "`{0}`, ", this.MetaData[i].ColumnName);
        }
      }
      return string.Format(CultureInfo.InvariantCulture, "SELECT {0} FROM {1}", builder.ToString(), tableName);
    }

    private string CreateTableCommandText(string name)
    {
      StringBuilder builder = new StringBuilder();
      string str = string.Empty;
      builder.AppendFormat("CREATE TABLE {0} ( ", name);
      for (int i = 0; i < this.MetaData.Count; i++)
      {
        ColumnInfo info = this.MetaData[i];
        // A string column sized 1 to 255 gets TEXT(size), long becomes NUMERIC(20), and every
        // other type takes its mapped name. So a string of size 0 or 300 becomes LONGTEXT.
        // Example: Id int and Name string of size 50 in `T` give CREATE TABLE `T` ( `Id` INTEGER,
        // `Name` TEXT(50) ).
        if ((info.ColumnSize > 0) && ((info.ColumnSize < 0x100) && (info.DataType == typeof(string))))
        {
          str = string.Format(CultureInfo.InvariantCulture, "TEXT({0})", info.ColumnSize);
        }
        else if (info.DataType == typeof(long))
        {
          str = string.Format(CultureInfo.InvariantCulture, "{0}({1})", _mappedType[info.DataType], 20);
        }
        else
        {
          str = _mappedType[info.DataType];
        }
        if (i == (this.MetaData.Count - 1))
        {
          builder.AppendFormat(CultureInfo.InvariantCulture, "`{0}` {1} )", info.ColumnName, str);
        }
        else
        {
          builder.AppendFormat(CultureInfo.InvariantCulture, "`{0}` {1}, ", info.ColumnName, str);
        }
      }
      return builder.ToString();
    }
  }
}
