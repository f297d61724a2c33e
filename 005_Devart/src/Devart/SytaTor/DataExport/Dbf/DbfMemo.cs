using System;


using System.Data;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

using System.Text;


namespace Devart.SytaTor.DataExport.Dbf
{
	/// <summary>
	/// Working class with dbt file
	/// </summary>
	internal class DbfMemo
	{
		/// <summary>
		/// File isn't closed
		/// </summary>
		protected bool isClosed = false;
		/// <summary>
		/// The first empty sector to write on
		/// </summary>
		protected int iCount = 1;

		//File Name
		protected string strName;
		/// <summary>
		/// Writes little-endian values; Close overwrites the header of block 0 in place.
		/// </summary>
		protected BinaryWriter binWriter;
		protected Encoding encoding;

		/// <summary>
		/// Constuctor
		/// </summary>
		/// <param name="strDBName">Name of the file</param>
		/// <param name="encode">Encoding for serialization of data</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DbfMemo(string strDBName, Encoding encode)
		{
			this.Path = strDBName;
			this.encoding = encode;
			binWriter = new BinaryWriter(new FileStream(this.strName, FileMode.Create), encode);
		}

		/// <summary>
		/// Writes the header and closes the file
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Close()
		{
			if (!this.isClosed)
			{
				binWriter.BaseStream.Position = 0;
				// Offset 0 of the header holds the next free block number as a 4-byte integer.
				binWriter.Write(this.iCount);
				// Offset 18 holds four bytes that are rewritten on every first close; a second
				// Close does nothing.
				binWriter.BaseStream.Position = 18;
				binWriter.Write((byte)0x02);
				binWriter.Write((byte)01);
				binWriter.Write((byte)00);
				binWriter.Write((byte)0x02);
				binWriter.Close();
				this.isClosed = true;
			}
		}
		/// <summary>
		/// Name of the dbt file
		/// </summary>
		public string Path
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.strName = value;
			}
		}
		
		/// <summary>
		/// Current sector number
		/// </summary>
		public long CurrentSector
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				long rem, val;
				// Rounds the stream position up to whole blocks, never below 1, so block 0 stays
				// the header: position 0 gives 1, 512 gives 1, 513 gives 2.
				val = Math.DivRem(this.binWriter.BaseStream.Position, DbfConfigRes.MemoSector, out rem);
				if (val == 0)
				{
					val = 1;
				}
				if (rem > 0)
				{
					val++;
				}
				return val;
			}
		}
		/// <summary>
		/// Write memo value in dbf file and return the position of a record
		/// </summary>
		/// <param name="data">Data to write</param>
		/// <param name="binary">For bultin types (non struct types) it should be false</param>
		/// <returns>Sector number of the recorded value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public long Write(byte[] data, bool binary)
		{
			long pos = CurrentSector;
			binWriter.BaseStream.Position = pos * DbfConfigRes.MemoSector;
			//Constructing item
			binWriter.Write(new byte[DbfConfigRes.MemoSector]);
			binWriter.BaseStream.Position = pos * DbfConfigRes.MemoSector;
			//Adding sector descriptor
			binWriter.Write(DbfConfigRes.MemoBeginRecord);
			// The stored length counts the 8-byte marker-and-length prefix plus the data: 100
			// bytes of text give 108, binary data adds 8 more for the zeroed long.
			int buf = data.Length + sizeof(int) * 2;
			if (binary)
			{
				buf += sizeof(int) * 2;
			}
			binWriter.Write(buf);
			if (binary)
			{
				binWriter.Write((long)0);
			}
			binWriter.Write(data);

			this.iCount = (int)CurrentSector;
			return pos;
		}
		/// <summary>
		/// Write memo value in the dbf file and return position of a record
		/// </summary>
		/// <param name="data">Data to write</param>
		/// <returns>Sector number of the recorded value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public long Write(string data)
		{
			return this.Write(this.encoding.GetBytes(data), false);
		}
	}
}
