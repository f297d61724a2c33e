/*
 * Supplies the database and object-type choices for an invalid-object search on a SQL Server
 * connection. It opens the connection on demand, filters out system databases, and hands back the
 * fixed list of supported object types.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces;
using Devart.Shell;
using Devart.Shell.Commands;
using Devart.Shell.Common;

namespace Devart.SytaTor.FindInvalidObjects
{
    public class SqlFindInvalidObjectTypesProvider : IFindInvalidObjectConnectionProvider
    {
        public IEnumerable<string> GetDatabases(IDataConnection connection)
        {
            // A missing connection or connection support yields null, not an empty list, so
            // callers must check for both.
            if (connection?.ConnectionSupport == null)
            {
                return null;
            }

            if (!connection.ConnectionSupport.IsOpen)
            {
                try
                {
                    connection.ConnectionSupport.Open();
                }
                catch (OperationCanceledException)
                {
                    // A cancelled open returns an empty list with no message, while a DbException
                    // is first passed to the shell's exception handler.
                    return new List<string>(0);
                }
                catch (DbException exception)
                {
                    ServiceManager.HandleException(this, exception);
                    return new List<string>(0);
                }
            }

            string[] names = connection.ConnectionSupport.GetDatabaseNames(true);
            List<string> result = new List<string>(names.Length);
            foreach (string name in names)
            {
                // Names that IsSystemDatabaseName accepts are skipped, so the result can be empty
                // even on a working connection.
                if (name.IsSystemDatabaseName())
                {
                    continue;
                }

                result.Add(name);
            }

            return result;
        }

        public IEnumerable<string> GetObjectTypes()
        {
            return SqlServer.ObjectTypeConverter.ObjectTypes();
        }
    }
}
