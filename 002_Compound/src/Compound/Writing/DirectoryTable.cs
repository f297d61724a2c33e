using System;
using System.Collections.Generic;

namespace Compound.Writing
{
    /// <summary>
    /// Entries are keyed by directory ID, and ID 0 is always the root. CreateStream hands out IDs
    /// from 0 upward without gaps.
    /// </summary>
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
			// Throws KeyNotFoundException until ReadRoot or CreateRoot has run.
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

        /// <summary>
        /// Reads the record at the stream's current position, which must be 0. The Unicode encoding
        /// makes ReadChars take 2 bytes per char.
        /// </summary>
        public void ReadRoot(System.IO.Stream DirStream, SectorReader reader)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(DirStream, System.Text.Encoding.Unicode);
            DirectoryEntry root = reader.ReadEntry(binaryReader);
			_entries.Add(0, root);
        }

        public void LoadEntries(System.IO.Stream DirStream, SectorReader reader)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(DirStream, System.Text.Encoding.Unicode);
            // Starts from the root's child ID. LoadEntryTree seeks to each record, so the position
            // ReadRoot left does not matter.
            reader.LoadEntryTree(binaryReader, GetRoot().GetChildId(), GetRoot());
        }

        public void CreateRoot()
        {
            DirectoryEntry root = new DirectoryEntry(_document);
            root.SetName("Root Entry");
            root.SetEntryType(5);
            // ID 1 is the ID the first CreateStream call will give out, since it has no parent to
            // link from.
            root.SetChildId(1);
			_entries.Add(0, root);
        }

        /// <summary>
        /// Scans IDs in order and skips the root (type 5). This relies on IDs 0 to Count-1 all
        /// being present.
        /// </summary>
        private DirectoryEntry FindEntryWithFreeSibling()
        {
			for (int i = 0; i < _entries.Count; i++)
			{
				if (_entries[i].GetEntryType() != 5)
				{
					if (_entries[i].GetLeftSibling() == CfConstants.FreeSector || _entries[i].GetRightSibling() == CfConstants.FreeSector)
					{
						return _entries[i];
					}
				}
			}
            return null;
        }

        /// <summary>
        /// The new entry takes ID Count. It becomes the left sibling of the first entry with a free
        /// slot, or the right sibling if the left is taken.
        /// </summary>
        public Devart.SytaTor.CompoundFile.OleStream CreateStream(string name)
        {
            DirectoryEntry entry = new DirectoryEntry(_document);
            entry.SetName(name);
            entry.SetEntryType((byte)CfConstants.EntryKind.Stream);

            DirectoryEntry parent = FindEntryWithFreeSibling();

            if (parent != null)
            {
                // The ID that the Add below gives the new entry.
                int all = _entries.Count;

                if (parent.GetLeftSibling() == CfConstants.FreeSector)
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
