namespace Devart.SytaTor
{
    using System;
    using System.Data.OleDb;
    using System.IO;

    /// <summary>
    /// The parts of an Access connection string (OLE DB) that the Access import reads and writes: the database file, its
    /// password and the mode it is opened in (Jet for .mdb files, ACE for the others).
    /// </summary>
    public static class OleDbProviderAdapterUtils
    {
        private const string PasswordKey = "Jet OLEDB:Database Password";

        public static string ExtractFileName(string connectionString)
        {
            return new OleDbConnectionStringBuilder(connectionString ?? string.Empty).DataSource;
        }

        public static string ExtractPassword(string connectionString)
        {
            var builder = new OleDbConnectionStringBuilder(connectionString ?? string.Empty);
            return builder.TryGetValue(PasswordKey, out object password) ? (string)password : null;
        }

        public static string GenerateConnectionString(string fileName, string password, string mode)
        {
            var builder = new OleDbConnectionStringBuilder();
            builder.Provider = string.Equals(Path.GetExtension(fileName), ".mdb", StringComparison.OrdinalIgnoreCase) ? "Microsoft.Jet.OLEDB.4.0" : "Microsoft.ACE.OLEDB.12.0";
            builder.DataSource = fileName;
            if (!string.IsNullOrEmpty(password))
                builder[PasswordKey] = password;
            builder["Mode"] = mode;
            return builder.ConnectionString;
        }
    }
}
