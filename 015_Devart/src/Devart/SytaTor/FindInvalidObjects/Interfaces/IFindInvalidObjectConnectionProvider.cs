/*
 * Contract that lists a connection's databases and a set of object type names.
 */
using System.Collections.Generic;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	public interface IFindInvalidObjectConnectionProvider
	{
		IEnumerable<string> GetDatabases(IDataConnection connection);
		IEnumerable<string> GetObjectTypes();
	}
}
