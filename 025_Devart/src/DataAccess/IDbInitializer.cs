/*
 * A contract for setting up a database through a given IDbConnection.
 */
using System.Data;

namespace DataAccess
{
    internal interface IDbInitializer
    {
        void Init(IDbConnection connection);
    }
}
