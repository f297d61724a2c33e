/*
 * Holds the inputs of one find-invalid-objects run: the chosen database names, the chosen object
 * type names, and the connection support to query through. The lists are kept as the given
 * references, not copied.
 */
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
	public class FindInvalidObjectParameters
	{
		public FindInvalidObjectParameters(IList<string> selectedDatabases, IList<string> selectedObjectTypes, IDataConnectionSupport connectionSupport)
		{
			Databases = selectedDatabases;
			ObjectTypes = selectedObjectTypes;
			ConnectionSupport = connectionSupport;
		}

		public IList<string> Databases { get; private set; }

		public IList<string> ObjectTypes { get; private set; }

		public IDataConnectionSupport ConnectionSupport { get; private set; }
	}
}
