using System;
using System.IO;
using System.Linq;
using Devart.SytaTor.CompoundFile;
using Xunit;

public class CompoundDocumentTests
{
	[Fact]
	public void WrittenStreamsReadBackByteForByte()
	{
		var random = new Random(1);
		byte[] small = new byte[100], head = new byte[300], tail = new byte[4900];
		random.NextBytes(small); random.NextBytes(head); random.NextBytes(tail);

		var file = new MemoryStream();
		var writer = new CompoundDocument();
		writer.CreateDocfile(file);
		writer.CreateStream("Small").Write(small);
		OleStream large = writer.CreateStream("Large");
		large.Write(head);   // fits in the first sector
		large.Write(tail);   // runs over the 4096-byte cutoff into newly allocated sectors
		writer.WriteDocFile();

		using (var reader = new CompoundDocument())
		{
			reader.OpenDocfile(new MemoryStream(file.ToArray()));
			Assert.Equal(new[] { "Small", "Large" }, reader.GetDirectories());
			Assert.Equal(head.Concat(tail).ToArray(), reader.GetDirectoryData("Large"));
			// The writer keeps every stream out of the mini stream by padding it with zeros up to
			// the 4096-byte cutoff.
			Assert.Equal(small.Concat(new byte[4096 - 100]).ToArray(), reader.GetDirectoryData("Small"));
		}
	}

	[Fact]
	public void StreamsAreFoundBySearchingTheSiblingTreeByName()
	{
		string[] names = { "Workbook", "\x5SummaryInformation", "\x5DocumentSummaryInformation" };
		var file = new MemoryStream();
		var writer = new CompoundDocument();
		writer.CreateDocfile(file);
		foreach (string name in names)
			writer.CreateStream(name).Write(new byte[10]);
		writer.WriteDocFile();

		// Searches the root's children as readers do: shorter names, then upper-cased names, go left.
		byte[] bytes = file.ToArray();
		int directory = (BitConverter.ToInt32(bytes, 0x30) + 1) * 512;
		foreach (string name in names)
		{
			int id = BitConverter.ToInt32(bytes, directory + 76);
			while (id >= 0)
			{
				int entry = directory + id * 128;
				string entryName = System.Text.Encoding.Unicode.GetString(bytes, entry, BitConverter.ToUInt16(bytes, entry + 64) - 2);
				int order = name.Length != entryName.Length ? name.Length - entryName.Length
					: string.CompareOrdinal(name.ToUpperInvariant(), entryName.ToUpperInvariant());
				if (order == 0)
					break;
				id = BitConverter.ToInt32(bytes, entry + (order < 0 ? 68 : 72));
			}
			Assert.True(id >= 0, name.Substring(1));
		}
	}
}
