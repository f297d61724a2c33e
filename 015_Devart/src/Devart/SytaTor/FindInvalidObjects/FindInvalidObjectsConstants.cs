/*
 * Shared string keys: the reader provider name and the name-part keys that DbObjectModelCreator
 * reads from a parsed full name.
 */
namespace Devart.SytaTor.FindInvalidObjects
{
	public class FindInvalidObjectsConstants
	{
		public const string ReaderProvider = "FindInvalidObjectsReaderProvider";
		public const string NamePartDatabase = "database";
		public const string NamePartObject = "object";
	}
}
