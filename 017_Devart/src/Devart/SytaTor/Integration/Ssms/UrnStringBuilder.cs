/*
 * Builds Urn strings for a server and for a database on it, doubling single quotes inside names;
 * table Urns are not supported and throw.
 */
using System;
using System.Text;

using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Ssms
{
    /// <summary>
    /// Класс для формирования Urn на сервер и на Database
    /// </summary>
    internal class UrnStringBuilder : IUrnStringBuilder
    {
        public string BuildDatabaseUrn(string serverName, string dbName)
        {
            // For example, server "a" and database "x'y" give
            // Server[@Name='a']/Database[@Name='x''y'].
            return BuildServerUrn(serverName) + "/Database[@Name='" + EscapeQuotes(dbName) + "']";
        }

        public string BuildServerUrn(string serverName)
        {
            return "Server[@Name='" + EscapeQuotes(serverName) + "']";
        }

        public string BuildTableUrn(string serverName, string dbName, string tableName)
        {
            throw new NotSupportedException();
        }

        static string EscapeQuotes(string v)
        {
            StringBuilder sb = new StringBuilder();
            // Each quote is written twice so it stays inside the quoted name; a null value throws
            // when enumerated.
            foreach (char c in v)
            {
                sb.Append(c);
                if ('\'' == c) sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
