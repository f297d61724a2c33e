namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    /// <summary>
    /// SQL Server names: a name in brackets or double quotes stands for the name inside them.
    /// </summary>
    internal class SqlSchemaObjectNameConverter : ISchemaObjectNameConverter
    {
        public string NormalizeObjectName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length < 2)
                return name;
            if (name[0] == '[' && name[name.Length - 1] == ']')
                return name.Substring(1, name.Length - 2).Replace("]]", "]");
            if (name[0] == '"' && name[name.Length - 1] == '"')
                return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
            return name;
        }
    }
}
