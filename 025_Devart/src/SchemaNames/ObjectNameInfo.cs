/*
 * Resolves a device descriptor's object-name and owner-name references into strings through a
 * BackupStreamReader once, at construction, and keeps them alongside the descriptor.
 */
using BackupStreams;
using DeviceDescriptors;

namespace SchemaNames
{
	internal class ObjectNameInfo
	{
		public readonly DeviceDescriptor Source;
		public readonly string ObjectName;
		public readonly string OwnerName;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ObjectNameInfo(DeviceDescriptor descriptor, BackupStreamReader reader)
		{
			this.Source = descriptor;
			this.ObjectName = reader.ReadString(descriptor.ObjectNameRef);
			this.OwnerName = reader.ReadString(descriptor.OwnerNameRef);
		}
	}
}
