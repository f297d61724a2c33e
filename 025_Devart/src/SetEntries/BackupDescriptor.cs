/*
 * Pairs an ExtendedDescriptor with two strings that the reader decodes, at construction, from the
 * descriptor's Title and Subtitle fields. After that, the object only returns these values, under
 * both field and property names.
 */
using System.Runtime.CompilerServices;
using BackupStreams;
using ExtendedDescriptors;
namespace SetEntries
{
	internal class BackupDescriptor
	{
		public readonly ExtendedDescriptor descriptor;

		public readonly string name;

		public readonly string path;

		// The names BackupSetHeader and BackupSetBuilder read these fields by.
		public ExtendedDescriptor Extended => descriptor;
		public PackedKeys.PackedKeyTable Info => descriptor.Info;
		public string DatabaseName => name;
		public string ServerName => path;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BackupDescriptor(ExtendedDescriptor dbLocalName, BackupStreamReader reader)
		{
			descriptor = dbLocalName;
			name = reader.ReadString(dbLocalName.Title);
			path = reader.ReadString(dbLocalName.Subtitle);
		}
	}
}
