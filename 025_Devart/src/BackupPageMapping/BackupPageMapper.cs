/*
 * Builds, for each database file id, a sorted map from starting page number to the byte range in
 * the backup files that holds those pages. BuildPageRunMap gives a first layout: it either splits
 * each backup file entry into its own synthetic file ids, or lays the database files end to end
 * across a single entry. CreatePageMap then refines a given map with a cached page reader. For a
 * single-entry backup it walks the GAM bitmaps, plus the differential bitmaps for differential
 * backups, to place runs of extents. If a map page is missing, it restores the earlier map and
 * reads page headers in groups of eight instead. Every placement goes through AppendStorageEntry,
 * which trims the ranges it overlaps so the new range wins.
 */
using System;
using System.Collections.Generic;
using Devart.SqlBackupReader;
using BackupFiles;
using DataPages;
using FileRegions;
using PackedValues;
using PageAddresses;
using PageCaching;
using PageCaching2;

namespace BackupPageMapping
{
	internal sealed class BackupPageMapper
	{
		private const long PageSize = 8192L;
		/// <summary>
		/// One extent is eight pages of 8192 bytes.
		/// </summary>
		private const long ExtendSize = 65536L;
		private const long MaxStorageItemSize = 17592186036224L;
		/// <summary>
		/// One map byte covers 8 extents of 65536 bytes, so a file of N bytes needs ceil(N /
		/// 524288) map bytes.
		/// </summary>
		private const long MapByteCoverage = 524288L;
		private const int PfsCycleDistance = 1011;
		/// <summary>
		/// Number of consecutive page locations that ParseFileMapping treats as one extent group.
		/// </summary>
		private const int DifferntialMapsDistance = 8;

		private readonly PageService services;
		private readonly PageCache backup;
		private readonly SqlBackupSet backupSet;
		/// <summary>
		/// For each file id, this holds byte ranges keyed by the first page they contain;
		/// AppendStorageEntry trims existing entries where a new range overlaps them.
		/// </summary>
		private Dictionary<short, SortedList<int, PageService.PageRange>> fileData;
		/// <summary>
		/// Set by LoadDifferntiallData; when true, AppendStorageEntry merges a new range into the
		/// entry before it if the two are contiguous.
		/// </summary>
		private bool isDifferential;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private BackupPageMapper(PageService services, SqlBackupSet backupSet, PageCache backup, Dictionary<short, SortedList<int, PageService.PageRange>> fileData)
		{
			this.services = services;
			this.backupSet = backupSet;
			this.backup = backup;
			this.fileData = fileData ?? new Dictionary<short, SortedList<int, PageService.PageRange>>();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Dictionary<short, SortedList<int, PageService.PageRange>> BuildPageRunMap(SqlBackupSet backupSet)
		{
			if (backupSet == null)
				throw new ArgumentNullException("backupSet");

			if (backupSet.GetFileEntries().Count == 0)
				throw new InvalidOperationException("Empty backup data");

			// With several entries, each entry gets synthetic file ids counting down from
			// short.MaxValue, one per piece of at most MaxStorageItemSize bytes, and each piece is
			// keyed at page 0.
			if (backupSet.GetFileEntries().Count > 1)
			{
				Dictionary<short, SortedList<int, PageService.PageRange>> fileData = 
					new Dictionary<short, SortedList<int, PageService.PageRange>>(backupSet.GetBackupFiles().Count);
				short fileId = short.MaxValue;
				for (int i = 0; i < backupSet.GetFileEntries().Count; i++)
				{
					BackupFileEntry item = backupSet.GetFileEntries()[i];
					PageService.PageRange storageItem = new PageService.PageRange();
					storageItem.Region.FileName = item.FileName;
					while (item.Size > 0)
					{
						SortedList<int, PageService.PageRange> storage = new SortedList<int, PageService.PageRange>(1);
						storageItem.Region.Offset = item.Offset;
						storageItem.size = Math.Min(item.Size, MaxStorageItemSize);
						storage.Add(0, storageItem);
						fileData.Add(fileId, storage);
						fileId--;
						item.Offset += storageItem.size;
						item.Size -= storageItem.size;
					}
				}
				return fileData;
			}
			else
			{
				// With one entry, the database files are laid end to end inside it in
				// GetBackupFiles order; storageRunSize is the number of bytes of the current entry
				// already used.
				long storageRunSize = 0;
				int currentItemIndex = 0;
				BackupFileEntry item;
				Dictionary<short, SortedList<int, PageService.PageRange>> fileData = 
					new Dictionary<short, SortedList<int, PageService.PageRange>>(backupSet.GetBackupFiles().Count);
				PageService.PageRange storageItem = new PageService.PageRange();
				foreach (PackedValue fileInfo in backupSet.GetBackupFiles())
				{
					int pageInStorageItem = 0;
					SortedList<int, PageService.PageRange> storage = new SortedList<int, PageService.PageRange>();
					fileData.Add(fileInfo.Tag, storage);
					long sizeLeft = fileInfo.Size;
					if (sizeLeft != 0)
					{
						do
						{
							item = backupSet.GetFileEntries()[currentItemIndex];
							// A piece is cut where either the file or the entry runs out. Example:
							// files of 16384 and 8192 bytes in one 24576-byte entry at offset 100
							// give the first file key 0 at offset 100 and the second key 0 at
							// offset 16484.
							long storageSize = Math.Min(sizeLeft, item.Size - storageRunSize);
							storageItem.size = storageSize;
							storageItem.Region.FileName = item.FileName;
							storageItem.Region.Offset = item.Offset + storageRunSize;
							storage.Add(pageInStorageItem, storageItem);

							// Keys count pages within the database file, so the next piece of the
							// same file is keyed after the pages already placed.
							pageInStorageItem += (int)(storageSize / PageSize);
							sizeLeft -= storageSize;
							storageRunSize += storageSize;
							if (storageRunSize == item.Size)
							{
								currentItemIndex++;
								storageRunSize = 0;
							}
						} while (sizeLeft > 0);
					}
				}
				return fileData;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Dictionary<short, SortedList<int, PageService.PageRange>> CreatePageMap(
			PageService service, SqlBackupSet backupSet, Dictionary<short, SortedList<int, PageService.PageRange>> fullBackupData)
		{
			if (service == null)
				throw new ArgumentNullException("pageService");

			if (backupSet == null)
				throw new ArgumentNullException("backupSet");

			if (backupSet.GetFileEntries().Count == 0)
				throw new InvalidOperationException("Empty backup data");

			// The reader is handed back only on success; if an exception escapes, the finally
			// block clears it instead.
			PageCache backup = service.AcquireReader();

			try
			{
				BackupPageMapper differentialData = new BackupPageMapper(service, backupSet, backup, fullBackupData);
				// A single entry is parsed from its allocation maps; several entries are parsed
				// from page headers.
				differentialData.LoadDifferntiallData(backupSet.GetFileEntries().Count == 1);
				// Release 
				service.ReleaseReader(backup);
				// Nulling the local keeps the finally block from clearing a reader that has
				// already been released.
				backup = null;
				return differentialData.fileData;
			}
			finally
			{
				if (backup != null)
					backup.Clear();
			}
		}

		/// <summary>
		/// Maps count pages, starting at page extentId, to where page extentId + isRunStart lies in
		/// the backup, adding one range per backup entry crossed. Example: count 16 with 65536
		/// bytes left in the matching entry stores 8 pages, then loops for the other 8.
		/// currentItemIndex persists across iterations, so each entry search resumes where the last
		/// one stopped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateExtentData(short fileId, int extentId, int isRunStart, int count)
		{
			PageService.PageRange storageItem;
			int currentItemIndex = 0;
			while (count > 0)
			{
				FileRegion pageId = services.GetPageFile(new PageAddress(fileId, extentId + isRunStart));
				BackupFileEntry item = BackupFileEntry.Empty;
				// Takes the first entry of the same file whose offset is not past the page's
				// offset, and stops early at a same-file entry that starts beyond it.
				for (; currentItemIndex < backupSet.GetFileEntries().Count; currentItemIndex++)
				{
					BackupFileEntry backupItem = backupSet.GetFileEntries()[currentItemIndex];
					if (backupItem.FileName == pageId.FileName)
					{
						if (backupItem.Offset > pageId.Offset)
							break;
						item = backupItem;
					}

					if (!item.IsEmpty()) break;
				}

				long copyToStorageSize = Math.Min(item.Size - (pageId.Offset - item.Offset), count * PageSize);
				storageItem = new PageService.PageRange();
				storageItem.Region.FileName = pageId.FileName;
				storageItem.Region.Offset = pageId.Offset;
				storageItem.size = copyToStorageSize;

				AppendStorageEntry(fileId, extentId, storageItem);

				int pageCountCoped = (int) (copyToStorageSize/PageSize);
				extentId += pageCountCoped;
				count -= pageCountCoped;
			}
		}

		/// <summary>
		/// Inserts newItem at page overlayStart and cuts every entry in its way. A range straddling
		/// the start keeps its head, a range straddling the end keeps its tail re-keyed at the new
		/// end, and ranges inside are dropped. Example: an entry at key 0 of 10 pages plus a 2-page
		/// range at page 4 leaves keys 0 (4 pages), 4 (2 pages) and 6 (4 pages, source offset
		/// advanced by 49152).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AppendStorageEntry(short fileId, int overlayStart, PageService.PageRange newItem)
		{
			SortedList<int, PageService.PageRange> fileStorage;
			if (!fileData.TryGetValue(fileId, out fileStorage))
			{
				fileStorage = new SortedList<int, PageService.PageRange>();
				fileData.Add(fileId, fileStorage);
			}
			
			// overlayEndPosition holds the byte position where the new range begins, and
			// overlayStartPosition holds where it ends.
			long overlayEndPosition = overlayStart * PageSize;
			long overlayStartPosition = overlayEndPosition + newItem.size;

			// Scanning starts at the last key not above overlayStart; a negative result is clamped
			// so scanning begins at the first entry.
			int index = SearchHelpers.SortedSearch.FindLastIndexNotGreaterSelf<int>(fileStorage.Keys, overlayStart);
			if (index < 0)
				index = 0;

			while (index < fileStorage.Count)
			{
				int curIntegerKey = fileStorage.Keys[index];
				PageService.PageRange curItem = fileStorage.Values[index];
				long curEndPosition = curIntegerKey * PageSize + fileStorage.Values[index].size;
				long curStartPosition = curIntegerKey * PageSize;

				if (curStartPosition < overlayEndPosition)
				{
					if (curEndPosition <= overlayEndPosition)
					{
						index++;
						continue;
					}
					// The tail, which has the larger key, is added before the head, so both are
					// stepped over by the two increments.
					fileStorage.RemoveAt(index);
					if (curEndPosition > overlayStartPosition)
					{
						PageService.PageRange innerStorage = curItem;
						long processedSize = overlayStartPosition - curStartPosition;
						innerStorage.Region.Offset += processedSize;
						innerStorage.size -= processedSize;
						fileStorage.Add(curIntegerKey + (int) (processedSize/PageSize), innerStorage);
						index++;
					}
					curItem.size = overlayEndPosition - curStartPosition;
					fileStorage.Add(curIntegerKey, curItem);
					index++;
				}
				else if (curStartPosition < overlayStartPosition)
				{
					fileStorage.RemoveAt(index);
					if (curEndPosition > overlayStartPosition)
					{
						long processedSize = overlayStartPosition - curStartPosition;
						curItem.Region.Offset += processedSize;
						curItem.size -= processedSize;
						fileStorage.Add(curIntegerKey + (int) (processedSize/PageSize), curItem);
						index++;
					}
				}
				else break;
			}
			fileStorage.Add(overlayStart, newItem);
			// trying to merge same items
			if (isDifferential)
			{
				// Only the entry just before the new one is checked: it must come from the same
				// file, end at the new range's source offset, and have its pages end at
				// overlayStart.
				int newItemIndex = fileStorage.IndexOfKey(overlayStart);
				if (newItemIndex > 0)
				{
					PageService.PageRange curItem = fileStorage.Values[newItemIndex - 1];
					int key = fileStorage.Keys[newItemIndex - 1];
					if (curItem.Region.FileName == newItem.Region.FileName && 
						curItem.Region.Offset + curItem.size == newItem.Region.Offset && 
						key + curItem.size / PageSize == overlayStart)
					{
						fileStorage.RemoveAt(newItemIndex);
						fileStorage.RemoveAt(newItemIndex - 1);
						curItem.size += newItem.size;
						fileStorage.Add(key, curItem);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the index of the first bit after startIndex whose value differs from bit
		/// startIndex, counting from the low bit of arr[0], or arr.Length * 8 if no bit differs.
		/// XOR with inversationMask makes the start bit read as 1, so the scan looks for a 0.
		/// Example: with bits 0 to 9 set and bit 10 clear, starting at 0 the first byte moves
		/// startIndex to 7, bits 8 and 9 add two, and the result is 10.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int FindNextBit(byte[] arr, int startIndex)
		{
		    int helper;
			int byteIndex = Math.DivRem(startIndex, 8, out helper);
			int mask = 1 << helper;

		    byte currentByte = arr[byteIndex];
		    byte inversationMask = ((currentByte & mask) == 0) ? (byte) 0xFF : (byte) 0x00;
		    currentByte ^= inversationMask;
            
			if (currentByte != 0xFF)
			{
				while (mask < 128)
				{
					mask <<= 1;
					if ((currentByte & mask) == 0)
						return startIndex + 1;
					
					startIndex++;
				}
			}
			else startIndex += 7 - helper;

		    byteIndex++;
			// Whole bytes that match the start bit are skipped eight bits at a time.
			while (byteIndex < arr.Length && (arr[byteIndex] ^ inversationMask) == 0xFF)
            {
				byteIndex++;
				startIndex += 8;
			}

			if (byteIndex < arr.Length)
			{
				mask = 1;
				currentByte = arr[byteIndex];
				currentByte ^= inversationMask;
				while (mask <= 128)
				{
					if ((currentByte & mask) == 0)
						break;
					
					startIndex++;
					mask <<= 1;
				
				}
			}
		
			return startIndex + 1;
		}

		/// <summary>
		/// Reads the slot 1 bitmap of a GAM page, or of the differential map page when shared, at
		/// page (gamStartIndex + extentsCount) * 8, plus 6 for the differential map; the first GAM
		/// uses page 2. If that page has the wrong type, the next page is tried, and
		/// MdfStructureException is thrown if the next one is wrong too.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private byte[] LoadExtentInformation(PackedValue fileInfoItem, int gamStartIndex, int extentsCount, bool shared)
		{
			PageType.AllocationUnitType pagesInMap = shared ? PageType.AllocationUnitType.DiffMap : PageType.AllocationUnitType.Gam;
			int pageId = (gamStartIndex + extentsCount)*8;
			if (shared)
				pageId = pageId + 6;
			else if (gamStartIndex == 0)
				pageId = 2;
			
			DataPage reader = backup.GetPage(new PageAddress(fileInfoItem.Tag, pageId));
			if (reader.PageType() != pagesInMap)
				reader = backup.GetPage(new PageAddress(fileInfoItem.Tag, pageId + 1));

			if (reader.PageType() != pagesInMap)
				throw new MdfStructureException(string.Format("{0} page is not found", pagesInMap));

			int startIndex = reader.GetSlotOffset(1);
			// The byte count is the value read two bytes into the slot minus 4, capped at the
			// bytes needed to cover fileInfoItem.Offset.
			int bytesCount = Math.Min(reader.Bytes().ReadInt16(startIndex + sizeof (Int16)) - 4
				, (int)((fileInfoItem.Offset + MapByteCoverage - 1) / MapByteCoverage));
			byte[] result = reader.Bytes().ReadBinary(startIndex + sizeof(short) * 2, bytesCount);
			int limit = bytesCount * 8 - 1;

			// fill PFS bits
			if (!shared)
			{
				// This is the first bit whose extent index, gamStartIndex plus the bit index, is a
				// multiple of 1011, and every such bit is cleared. Example: gamStartIndex 2000
				// gives 22, since 2022 is 2 * 1011.
				int initialIndex = (PfsCycleDistance - gamStartIndex % PfsCycleDistance ) % PfsCycleDistance;
				for (int index = initialIndex; index <= limit; index = index + PfsCycleDistance)
				{
					int helper;
					int byteIndex = Math.DivRem(index, 8, out helper);
					result[byteIndex] &= (byte) (0xFF ^ (1 << helper));
				}
			}
		
			return result;
		}
		
		/// <summary>
		/// For each non-empty file, walks its maps one interval at a time and maps each run whose
		/// bits match bit 0 of that map. Runs of the other value are skipped and shift every later
		/// page's backup position back by their length. offsetFromGamStart keeps that shift in
		/// extents, and lastExtentStartingPage marks the start of the pending run, which may carry
		/// over into the next interval.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ParseAllocationMap()
		{
			foreach (PackedValue item in backupSet.GetBackupFiles())
			{
				if (item.Size == 0) continue;
				short fileId = item.Tag;
				
				int extentRegistrySize = (int) (item.Offset / ExtendSize);
				int gamLimit =  extentRegistrySize - 1;
				int gamStartIndex = 0;
				int offsetFromGamStart = 0;
				int lastExtentStartingPage = 0;
				
				int extentCount = (int) (item.Offset / ExtendSize);
				
				do
				{
					byte[] mapData = LoadExtentInformation(item, gamStartIndex, offsetFromGamStart, false);
					if (backupSet.BackupType == BackupType.Differential)
					{
						// use only changed extents
						byte[] differentialExtents = LoadExtentInformation(item, gamStartIndex, offsetFromGamStart, true);
						for (int index = 0; index < mapData.Length; index++)
						{
							// Keeps only the extents that are marked in the differential map and
							// clear in the GAM bitmap.
							differentialExtents[index] &= (byte) (mapData[index] ^ 0xFF);
						}
						mapData = differentialExtents;
					}

					int limit = mapData.Length*8 - 1;
					if (limit >= extentCount) 
					{
						limit = extentCount - 1;
					}

					// Find each extent run, adding it to the page map.
					int bitIndex = 0;
					while (true)
					{
						int nextExtentIndex = FindNextBit(mapData, bitIndex);
						// A run reaching the map's end is written only if it also reaches the
						// file's end. Example: with 16 extents and bits 3 and 4 set, pages 0 to 23
						// map with shift 0, then 88 pages from page 40 map with shift -16, read
						// from where page 24 lies.
						if (nextExtentIndex <= limit || gamStartIndex + nextExtentIndex > gamLimit)
						{
							UpdateExtentData(fileId, lastExtentStartingPage * 8, offsetFromGamStart * 8, (gamStartIndex + nextExtentIndex - lastExtentStartingPage) * 8);
						}
 
						if (nextExtentIndex > limit)
							break;
						int nextExtentEnd = FindNextBit(mapData, nextExtentIndex);
						offsetFromGamStart -= nextExtentEnd - nextExtentIndex;
						lastExtentStartingPage = nextExtentEnd + gamStartIndex;
						if (nextExtentEnd > limit)
							break;

						bitIndex = nextExtentEnd;
					}
					
					extentCount -= mapData.Length * 8;
					gamStartIndex += mapData.Length * 8;
				} while (gamStartIndex <= gamLimit);
			}
		}

		/// <summary>
		/// Within each group of eight locations, the first page whose header address is not null
		/// anchors a 65536-byte range, keyed and offset back by its position in the group. Example:
		/// if position 1 holds page 41, the range is keyed at page 40 and starts 8192 bytes before
		/// that page.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ParseFileMapping()
		{
			int index = 0;
			bool firstIterationMapped = false;
			DataPage reader;
			foreach (PageAddress item in services.EnumeratePageLocations())
			{
				if (!firstIterationMapped)
				{
					reader = backup.GetPage(item);
					if (!reader.Address().IsNull())
					{
						PageService.PageRange storageItem = new PageService.PageRange();
						storageItem.Region = services.GetPageFile(item);
						storageItem.Region.Offset -= index * PageSize;
						storageItem.size = ExtendSize;
						AppendStorageEntry(reader.Address().GetFileId(), reader.Address().GetPageId() - index, storageItem);
						firstIterationMapped = true;
					}
				}
				index++;
				if (index == DifferntialMapsDistance)
				{
					firstIterationMapped = false;
					index = 0;
				}
			}
		}

		/// <summary>
		/// Several entries go straight to ParseFileMapping with merging on. A single entry is
		/// parsed from its allocation maps; on MdfStructureException the map is restored and
		/// rebuilt with ParseFileMapping, again with merging on.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void LoadDifferntiallData(bool isStreamedBackup)
		{
			isDifferential = !isStreamedBackup;
			if (isDifferential)
			{
				ParseFileMapping();
			}
			else
			{
				// Copy of the outer dictionary and each inner list, kept for a fallback.
				Dictionary<short, SortedList<int, PageService.PageRange>> undoData = null;
				if (fileData != null)
				{
					// Inner lists must be copied because AppendStorageEntry edits them in place,
					// so a failure partway through would otherwise leave partial entries behind.
					undoData = new Dictionary<short, SortedList<int, PageService.PageRange>>(fileData.Count);
					foreach (KeyValuePair<short, SortedList<int, PageService.PageRange>> pair in fileData)
						undoData.Add(pair.Key, new SortedList<int, PageService.PageRange>(pair.Value));
				}
				try
				{	
					ParseAllocationMap();
				}
				catch (MdfStructureException)
				{
					isDifferential = true;
					fileData = undoData;
					ParseFileMapping();
				}
			}
		}
	}
}
