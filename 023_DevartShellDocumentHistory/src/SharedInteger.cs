/*
 * Shares one 32-bit integer between processes through a memory-mapped file named after the given
 * Guid, so every instance made with the same Guid reads and writes the same four bytes.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace Devart.Shell.DocumentHistory
{
	internal class SharedInteger : IDisposable
	{
		private readonly MemoryMappedFile mappedFile;
		private readonly MemoryMappedViewAccessor viewAccessor;

		public SharedInteger( Guid id )
		{
			mappedFile = MemoryMappedFile.CreateOrOpen( id.ToString(), sizeof( int ) );
			viewAccessor = mappedFile.CreateViewAccessor( 0, sizeof( int ) );
		}

		public void Dispose()
		{
			viewAccessor.Dispose();
			mappedFile.Dispose();
		}

		public int Value
		{
			get { return viewAccessor.ReadInt32( 0 ); }
			set { viewAccessor.Write( 0, value ); }
		}
	}
}
