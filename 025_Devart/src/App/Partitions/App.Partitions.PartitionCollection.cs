/*
 * Groups row locators keyed by their FileId and exposes the pages and rows of one allocation unit,
 * starting from a first page address. EnumeratePages lazily turns addresses into pages through the
 * supplied cache. EnumerateRows builds on it to yield one slot reference per slot on each page,
 * and nothing is read until the sequence is iterated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DataPages;
using IamChains;
using PageAddresses;
using PageCaching2;
using PageEnumerators;
using PageLocators;
using Records;
using System.Runtime.CompilerServices;

namespace App.Partitions
{
	/// <summary>
	/// PartitionCollection
	/// </summary>
	internal class PartitionCollection : KeyedCollection<int, RowLocator>
		{
			private readonly Int64 tableId;
			private readonly Boolean inRowData;

			private readonly PageAddress firstPage;
			private readonly Guid guid;

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public PartitionCollection(Int64 id, Boolean d, PageAddress t, Guid guid)
			{
				tableId = id;
				inRowData = d;
				firstPage = t;
				this.guid = guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public long GetAllocationUnitId()
			{
				// The id supplied at construction is returned as the allocation unit id.
				return tableId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] 
			public Guid GetPartitionGuid()
			{
				return guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public IEnumerable<DataPage> EnumeratePages(PageCache pageReader)
			{
				IEnumerable<PageAddress> addresses;
				// In-row data is walked by following the page chain from the first page; otherwise
				// the IAM chain enumerator supplies the addresses.
				if(inRowData)
				{
					addresses = new PageChainEnumerator(firstPage, pageReader);
				}
				else
				{
					addresses = new IamChainEnumerator(firstPage, pageReader);
				}
				foreach (var address in addresses)
				{
					yield return pageReader.GetPage(address);
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)] 
			public IEnumerable<SlotReference> EnumerateRows(PageCache pageReader)
			{
				foreach (var page in EnumeratePages(pageReader))
				{
					// Slots 0 through SlotCount minus one are yielded, so a page with zero slots
					// contributes nothing.
					for (var slot = 0; slot < page.Header.SlotCount; slot++)
					{
						yield return new SlotReference(page.Address(), slot);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public bool TryGetPartition(int id, out RowLocator partition)
			{
				// KeyedCollection creates its lookup dictionary lazily, so it can be null while
				// the collection is empty; that case reports not found instead of throwing.
				if (Dictionary == null)
				{
					partition = null;
					return false;
				}
				return Dictionary.TryGetValue(id, out partition);
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected override int GetKeyForItem(RowLocator item)
			{
				// Items are keyed by FileId, so adding two locators with the same FileId throws.
				return item.FileId;
			}
		}
}
