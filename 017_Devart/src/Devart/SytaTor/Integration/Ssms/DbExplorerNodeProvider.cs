/*
 * Builds a description of the server, database and object behind a Management Studio Object
 * Explorer node. It reads studio internals only by reflection. GetNavigableItem takes the
 * navigable item out of a WinForms tree node, and that item's context feeds GetDbExplorerNode.
 * GetDbExplorerNode walks up the parent chain and classifies the levels by URN type. Private
 * helpers read the node's Connection object and parse URN strings for it.
 */
using System;
using System.Collections.Generic;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
    /// <summary>
    /// Holds no state; every result is worked out again from the node passed in.
    /// </summary>
    internal static class DbExplorerNodeProvider
    {
        /// <summary>
        /// The item is read from the node's private containedItem field. A null node throws at
        /// GetType.
        /// </summary>
        public static INavigableItem GetNavigableItem(System.Windows.Forms.TreeNode node)
        {
            try
            {
                // Only hierarchy nodes of this exact runtime type carry the item; any other node
                // gives null.
                if (node.GetType().FullName == "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.ExplorerHierarchyNode")
                {
                    return ReflectionUtils.Get<INavigableItem>(node, "containedItem");
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks up from the node to the root, collapsing consecutive parents with the same
        /// context. The outermost one (the server) ends up on top of the stack.
        /// </summary>
        public static DbExplorerNode GetDbExplorerNode(INodeInformation ni)
        {
            DbExplorerNode res;
            try
            {
                Stack<INodeInformation> nodeStack = new Stack<INodeInformation>();

                string context;
                // Starting from an empty string means the first node is pushed unless its Context
                // is also empty.
                string prevContext = string.Empty;

                INodeInformation node;
                // Walks from the node up to the root, pushing only the deepest node of each run of
                // equal contexts. For example, table T, folder F, database D and server S with
                // distinct contexts leave S on top, then D, F and T.
                for (node = ni; node != null; node = node.Parent)
                {
                    context = node.Context;
                    if (context != prevContext)
                    {
                        nodeStack.Push(node);
                        prevContext = context;
                    }
                }

                // The connection string comes from the starting node, whatever level is chosen
                // below.
                string connStr = GetConnectionString(ni);

                string serverName, instName;
                // A node with no distinct ancestor is treated as the server node itself.
                if (nodeStack.Count < 2)
                {
                    instName = ni.Name;
                    serverName = GetServerName(ni);

                    return new DbExplorerNode() { ConnectionString = connStr, InstanceName = instName, ServerName = serverName };
                }

                // Count is at least 2 here, so both pops below succeed. This first pop gives the
                // outermost distinct ancestor.
                INodeInformation ni1 = nodeStack.Pop();
                if (GetUrnType(ni1.Context) != "Server")
                    return new DbExplorerNode() { ConnectionString = connStr };

                instName = ni1.Name;
                serverName = GetServerName(ni1);

                // The next level down decides whether the node lies inside a database.
                INodeInformation ni2 = nodeStack.Pop();
                // The node is under a server but not inside a database, so only server details are
                // filled in.
                if (GetUrnType(ni2.Context) != "Database")
                    return new DbExplorerNode() { ConnectionString = connStr, InstanceName = instName, ServerName = serverName, IsDatabaseNode = false };
                string dbName = ni2.Name;

                // The starting node's own URN type, for example Database for a database node.
                // Otherwise it is the type of an object inside one.
                string type1 = GetUrnType(ni.Context);
                // The node is an object inside a database, or a nested database-typed node. Schema
                // and name come from its own URN.
                if (type1 != "Database" || GetUrnType(ni.Parent.Context) == "Database")
                {
                    return new DbExplorerNode()
                    {
                        ConnectionString = connStr,
                        InstanceName = instName,
                        ServerName = serverName,
                        DatabaseName = dbName,
                        SchemaName = GetSchemaName(ni.Context, type1),
                        ObjectName = ni.Name,
                        IsDatabaseNode = false
                    };
                }

                // With Windows authentication there are no credentials to copy.
                if (UsesIntegratedSecurity(ni))
                {
                    return new DbExplorerNode() { ConnectionString = connStr, InstanceName = instName, ServerName = serverName, DatabaseName = dbName, IsDatabaseNode = true };
                }

                string userName, password;
                // Both values come from the starting node's Connection object, read through
                // reflection.
                GetCredentials(ni, out userName, out password);

                res = new DbExplorerNode() { ConnectionString = connStr, InstanceName = instName, DatabaseName = dbName, ServerName = serverName, User = userName, Password = password, IsDatabaseNode = true };
            }
            catch
            {
                throw;
            }
            return res;
        }

        /// <summary>
        /// Creates an Sfc Urn from the string through reflection and returns its Type property. The
        /// callers compare it with the values Server and Database.
        /// </summary>
        private static string GetUrnType(string urnString)
        {
            try
            {
                return ReflectionUtils.Get<string>(ReflectionUtils.CreateInstance(
                            AddinUtils.CreateType("Microsoft.SqlServer.Management.Sdk.Sfc", "Microsoft.SqlServer.Management.Sdk.Sfc.Urn"), urnString), "Type");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Calls the Urn's GetAttribute with Schema and the given level name. GetDbExplorerNode
        /// passes the node's own URN type here, so the schema is read from that level.
        /// </summary>
        private static string GetSchemaName(string urnString, string attributeName)
        {
            try
            {
                return ReflectionUtils.Invoke<string>(ReflectionUtils.CreateInstance(
                                AddinUtils.CreateType("Microsoft.SqlServer.Management.Sdk.Sfc", "Microsoft.SqlServer.Management.Sdk.Sfc.Urn"), urnString),
                                "GetAttribute", new object[] { "Schema", attributeName });
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each connection helper reads the node's Connection object again by reflection. Nothing
        /// is cached between calls.
        /// </summary>
        private static string GetServerName(INodeInformation nodeInformation)
        {
            try
            {
                return ReflectionUtils.Get<string>(ReflectionUtils.Get<object>(nodeInformation, "Connection"), "ServerName");
            }
            catch
            {
                throw;
            }
        }
        private static string GetConnectionString(INodeInformation nodeInformation)
        {
            try
            {
                return ReflectionUtils.Get<string>(ReflectionUtils.Get<object>(nodeInformation, "Connection"), "ConnectionString");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The result decides whether GetDbExplorerNode copies the user name and password into the
        /// result.
        /// </summary>
        private static bool UsesIntegratedSecurity(INodeInformation nodeInformation)
        {
            try
            {
                return ReflectionUtils.Get<bool>(ReflectionUtils.Get<object>(nodeInformation, "Connection"), "UseIntegratedSecurity");
            }
            catch
            {
                throw;
            }
        }
        private static void GetCredentials(INodeInformation nodeInformation, out string userName, out string password)
        {
            try
            {
                object connection = ReflectionUtils.Get<object>(nodeInformation, "Connection");
                userName = ReflectionUtils.Get<string>(connection, "UserName");
                password = ReflectionUtils.Get<string>(connection, "Password");
            }
            catch
            {
                throw;
            }
        }
    }
}
