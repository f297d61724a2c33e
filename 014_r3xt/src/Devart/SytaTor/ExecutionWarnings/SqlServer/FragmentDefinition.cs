/*
 * Immutable marker of where a nowarn or endnowarn comment starts and whether warnings go off
 * (true) or back on (false) from there.
 */
using Microsoft.SqlServer.Management.SqlParser.Parser;

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
	internal class FragmentDefinition
	{
		private readonly Location _location;
		private readonly bool _ignoreWarnings;

		public FragmentDefinition(Location location, bool ignoreWarnings)
		{
			_location = location;
			_ignoreWarnings = ignoreWarnings;
		}

		public Location Location
		{
			get { return _location; }
		}

		public bool IgnoreWarnings
		{
			get { return _ignoreWarnings; }
		}
	}
}
