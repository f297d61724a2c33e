/*
 * Lets the user build an ODBC connection string through the driver's own prompt, and lists the
 * configured data source names. CompleteConnectionString allocates an environment handle, sets
 * ODBC version 3 on it, allocates a connection handle, then calls SQLDriverConnect with no input
 * string so the driver asks for the attributes it needs. The finally block disconnects and frees
 * both handles before the completed string, or null on error, is returned. GetDataSourceNames
 * reads the names from the user and machine registry hives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace DataImportWizards
{
  internal static class OdbcNative
  {
    /// <summary>Allocates an environment, connection, statement, or descriptor handle.</summary>
    [DllImport("odbc32.dll", EntryPoint = "SQLAllocHandle", CharSet = CharSet.Auto)]
    static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

		static short HandleEnvironment = 1;

    /// <summary>Frees resources associated with a specific environment, connection, statement, or descriptor handle.</summary>
    [DllImport("odbc32.dll", EntryPoint = "SQLFreeHandle", CharSet = CharSet.Auto)]
    static extern short SQLFreeHandle(short handleType, IntPtr handle);

		static short HandleConnection = 2;

    /// <summary>Sets attributes that govern aspects of environments.</summary>
    [DllImport("odbc32.dll", EntryPoint = "SQLSetEnvAttr", CharSet = CharSet.Auto)]
    static extern short SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength);

		static short SuccessWithInfo = 1;
		static short Error = -1;
		static int AttributeOdbcVersion = 200;
		static long OdbcVersion3 = 3;

    /// <summary>Closes the connection associated with a specific connection handle.</summary>
    [DllImport("odbc32.dll", EntryPoint = "SQLDisconnect", CharSet = CharSet.Auto)]
    static extern short SQLDisconnect(IntPtr connectionHandle);

		static short DriverCompleteRequired = 3;

    /// <summary>Connects to a data source, prompting the user for the missing connection attributes.</summary>
    [DllImport("odbc32.dll", EntryPoint = "SQLDriverConnect", CharSet = CharSet.Auto)]
    static extern short SQLDriverConnect(IntPtr connectionHandle, IntPtr windowHandle, string inConnectionString, short inConnectionStringLength,
      StringBuilder outConnectionString, short outConnectionStringBufferLength, out short outConnectionStringLength, short driverCompletion);

    /// <summary>
    /// The argument is passed as the parent window handle for the driver's prompt dialog.
    /// </summary>
    public static string CompleteConnectionString(IntPtr a)
	  {
			short result;
			IntPtr environmentHandle = IntPtr.Zero;
			IntPtr connectionHandle = IntPtr.Zero;
			short outLength = 0;
			StringBuilder connectionString = new StringBuilder(0x800);

      result = Error;
      result = SQLAllocHandle(HandleEnvironment, IntPtr.Zero, out environmentHandle);
			if (result != 0 && result != SuccessWithInfo)
				return null;
			// ODBC requires the version attribute to be set on an environment before a connection
			// handle can be allocated from it.
			result = SQLSetEnvAttr(environmentHandle, AttributeOdbcVersion, (IntPtr)OdbcVersion3, 0);
			if (result != 0 && result != SuccessWithInfo)
				return null;
      try
      {
        result = SQLAllocHandle(HandleConnection, environmentHandle, out connectionHandle);
        if (result != 0 && result != SuccessWithInfo)
          return null;
        // The buffer's capacity matches the 0x800 passed as its length, so the driver cannot write
        // past it.
        result = SQLDriverConnect(connectionHandle, a, null, 0, connectionString, 0x800, out outLength, DriverCompleteRequired);
      }
      catch
      {
        // An exception from the native call is treated like an ODBC error, so the method returns
        // null.
        result = Error;
      }
      finally
      {
        // This also runs after the early return above, and the return codes of these cleanup calls
        // are ignored.
        SQLDisconnect(connectionHandle);
        SQLFreeHandle(HandleConnection, connectionHandle);
        SQLFreeHandle(HandleEnvironment, environmentHandle);
      }
      // Only Error gives null; any other code returns whatever the buffer holds, which may be
      // empty.
      if (result == Error)
        return null;
			return connectionString.ToString();
	  }

		public static string[] GetDataSourceNames()
		{
			var keys = new List<RegistryKey>(2);
			// User names come first, then machine names, and a name present in both hives appears
			// twice.
			keys.Add(Registry.CurrentUser.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
			keys.Add(Registry.LocalMachine.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
			var names = new List<string>();
			foreach (var key in keys)
			{
				// OpenSubKey returns null when the key does not exist, so a missing hive entry is
				// skipped.
				if (key != null)
				{
					names.AddRange(key.GetValueNames());
					key.Close();
				}
			}
			return names.ToArray();
		}
  }
}
