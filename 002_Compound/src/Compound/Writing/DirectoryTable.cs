/*
 * Keeps a compound document's directory entries in a dictionary keyed by entry index, with the
 * root at index 0. A table is filled either by ReadRoot then LoadEntries, which needs the root in
 * place before loading the rest of the tree, or by CreateRoot then CreateStream calls. New entries
 * take the next index, Count, so indices stay contiguous from 0 and a sibling link can name an
 * entry's index before the entry is added.
 */
using System;
using System.Collections.Generic;

namespace Compound.Writing
{
    internal class DirectoryTable
    {
        private Dictionary<int, DirectoryEntry> _entries = new Dictionary<int, DirectoryEntry>();
        private Devart.SytaTor.CompoundFile.CompoundDocument _document;

        public DirectoryTable(Devart.SytaTor.CompoundFile.CompoundDocument doc)
        {
            _document = doc;
        }

        public DirectoryEntry GetRoot()
        {
			return _entries[0];
        }

        public int GetCount()
        {
			return _entries.Count;
        }

        public DirectoryEntry GetEntry(int index)
        {
			return _entries[index];
        }

        public void SetEntry(int index, DirectoryEntry value)
        {
			_entries[index] = value;
		}

		public bool ContainsEntry (int dirId)
		{
			return _entries.ContainsKey(dirId);
		}

        public void ReadRoot(System.IO.Stream DirStream, SectorReader reader)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(DirStream, System.Text.Encoding.Unicode);
            DirectoryEntry root = reader.ReadEntry(binaryReader);
			// Dictionary.Add throws if index 0 is already taken, so ReadRoot or CreateRoot can run
			// only once per table.
			_entries.Add(0, root);
        }

        public void LoadEntries(System.IO.Stream DirStream, SectorReader reader)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(DirStream, System.Text.Encoding.Unicode);
            // GetRoot throws KeyNotFoundException unless ReadRoot has already stored the root.
            reader.LoadEntryTree(binaryReader, GetRoot().GetChildId(), GetRoot());
        }

        public void CreateRoot()
        {
            DirectoryEntry root = new DirectoryEntry(_document);
            root.SetName("Root Entry");
            root.SetEntryType(5);
            // Index 1 is the slot the first CreateStream call fills.
            root.SetChildId(1);
			_entries.Add(0, root);
        }

        // Siblings form a search tree ordered by name length, then by upper-cased name, so the
        // new entry goes under the entry whose free side its name leads to.
        private DirectoryEntry FindEntryWithFreeSibling(string name)
        {
			// The walk starts at index 1, the root's child; with only the root present the loop
			// doesn't run and null comes back.
			for (int i = 1; i < _entries.Count; )
			{
				int next = CompareNames(name, _entries[i].GetName()) < 0 ? _entries[i].GetLeftSibling() : _entries[i].GetRightSibling();
				if (next == CfConstants.FreeSector)
				{
					return _entries[i];
				}
				i = next;
			}
            return null;
        }

        private static int CompareNames(string x, string y)
        {
            // For example, "ab" against "ABC" gives -1 from the lengths alone, while "ab" against
            // "AB" gives 0, so equal names go right.
            return x.Length != y.Length ? x.Length - y.Length : string.CompareOrdinal(x.ToUpperInvariant(), y.ToUpperInvariant());
        }

        public Devart.SytaTor.CompoundFile.OleStream CreateStream(string name)
        {
            DirectoryEntry entry = new DirectoryEntry(_document);
            entry.SetName(name);
            entry.SetEntryType((byte)CfConstants.EntryKind.Stream);

            DirectoryEntry parent = FindEntryWithFreeSibling(name);

            if (parent != null)
            {
                // This is the index the entry receives when it is added below, so the parent can
                // be linked first.
                int all = _entries.Count;

                if (CompareNames(name, parent.GetName()) < 0)
                {
                    parent.SetLeftSibling(all);
                }
                else
                {
                    parent.SetRightSibling(all);
                }
            }

			_entries.Add(_entries.Count, entry);

            return entry.GetStream();
        }
    }
}
