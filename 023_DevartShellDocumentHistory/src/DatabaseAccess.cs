/*
 * Two database access modes: read only, and read and write.
 */
namespace Devart.Shell.DocumentHistory
{
	internal enum DatabaseAccess
	{
		Read,
		ReadWrite
	}
}
