/*
 * Fills the server root model with version, edition and connection details. GetQuery supplies a
 * one-row SERVERPROPERTY query, and Read copies its four columns, along with values from the
 * reader context, onto the model.
 */
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using App.Readers;
namespace App.ServerInfo
{
    internal class ServerVersionReader: ModelReaderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerVersionReader
        ():
            base("Server")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery
        (string text)
        {
            // The text argument is not used; the query is fixed.
            string query = @"SELECT
SERVERPROPERTY('ProductLevel'),
SERVERPROPERTY('Edition'),
SERVERPROPERTY('EngineEdition'),
SERVERPROPERTY('ProductVersion');";

            return query;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read
        (IDataReader reader)
        {
            // The version number, default database and server name come from the context and its
            // connection, not from the query result.
            SqlServerModel serverModel = (SqlServerModel)(object)Context.GetRootModel(DbObjectType.Server);
            IServerInformation serverInfo = Context.ServerInfo;
            ((ServerModel)serverModel).ServerVersion = serverInfo.ServerVersionNumber;
            serverModel.DefaultDatabase = ((IServerLocation)(object)((DbObjectModel)serverModel).Location).Connection.Database;
            ((ServerModel)serverModel).ServerName = ((IServerLocation)(object)((DbObjectModel)serverModel).Location).Connection.DataConnection.Name;
            // Ordinals 0 to 3 follow the SELECT order, and EngineEdition is read as an integer.
            serverModel.ProductLevel = reader.GetString(0);
            serverModel.Edition = reader.GetString(1);
            serverModel.EngineEdition = reader.GetInt32(2);
            serverModel.ProductVersion = reader.GetString(3);
        }
    }
}
