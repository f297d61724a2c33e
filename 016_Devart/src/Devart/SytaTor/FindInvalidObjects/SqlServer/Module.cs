/*
 * Shell module entry that ties the shared invalid-object module to the SQL Server provider under a
 * fixed GUID.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    [Guid("A13056B7-681E-43AA-9329-258BEC791510")]
    [Shell.Module("A13056B7-681E-43AA-9329-258BEC791510", false, Feature = "FindInvalidObjects")]
    public class Module : FindInvalidObjectModule
    {
        public Module()
            : base(Constants.SqlProviderId)
        {
        }
    }
}
