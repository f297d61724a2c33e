/*
 * Represents one directory record of a compound file and the data that goes with it. It holds the
 * name buffer, type, red-black tree links, class id, times, start sector and size, plus the
 * children found under the entry. SectorReader.ReadEntry fills the fields from the directory
 * stream, and LoadEntryTree attaches entries to their parents' child maps. GetData fetches the
 * contents on demand through the owning document's reader, and each entry also owns an OleStream
 * tied to the document's writer.
 */
using System;
using System.Collections.Generic;

namespace Compound.Writing
{
    class DirectoryEntry
    {
        ushort NameBufferLength;                      //Размер имени в байтах
        char[] _nameChars = new char[32];             //Имя хранилища/потока
        byte _entryType = (byte)CfConstants.EntryKind.Stream; //Тип потока
        /// <summary>
        /// Defaults to 1, which ToString shows as BLACK; 0 shows as RED.
        /// </summary>
        byte _color = 1;                              //Цвет узла в красночерном дереве
        /// <summary>
        /// -1 (FreeSector) means no link, and LoadEntryTree skips it when walking the tree.
        /// </summary>
        int _leftSibling = CfConstants.FreeSector;    //ID левого дочернего узла в красно-черном дереве
        int _rightSibling = CfConstants.FreeSector;   //ID правого дочернего узла в красно-черном дереве
        int _childId = CfConstants.FreeSector;        //ID корневого узла вложенного дерева
        private Guid _classId;                        //ID класса компонента
        int _stateBits;                               //Пользовательские флаги (для CLSID)
        DateTime _creationTime = new DateTime(1900, 1, 1);    //Время создания
        DateTime _modifiedTime = new DateTime(1900, 1, 1);    //Время модификации
		int _startSector = CfConstants.EndOfChain;    //ID первого сектора потока в FAT
        int _streamSize;                              //Длина потока в байтах        
        Devart.SytaTor.CompoundFile.CompoundDocument _document;
        /// <summary>
        /// Cached stream contents. It stays null until SetData or the first GetData call fills it.
        /// </summary>
        byte[] _data;
        /// <summary>
        /// Cached decoded name, filled by GetName or SetName. Once it is set, later SetNameChars or
        /// SetNameSize calls do not change what GetName returns.
        /// </summary>
        string _name;

		/// <summary>
		/// Children keyed by name. LoadEntryTree adds them with Dictionary.Add, so two entries with
		/// the same name under one parent throw ArgumentException.
		/// </summary>
		private Dictionary<string, DirectoryEntry> _children = new Dictionary<string, DirectoryEntry>();

        Devart.SytaTor.CompoundFile.OleStream _stream;

        public DirectoryEntry(Devart.SytaTor.CompoundFile.CompoundDocument doc)
        {
            _document = doc;
            // The document's writer is assigned only by CreateDocfile, so for a document opened
            // with OpenDocfile this stream receives a null writer.
            _stream = new Devart.SytaTor.CompoundFile.OleStream(doc.GetWriter(), this);
        }

        public Dictionary<string, DirectoryEntry> GetChildren()
        {
            return _children;
        }
		public Devart.SytaTor.CompoundFile.OleStream GetStream()
		{
			return _stream;
		}

        public char[] GetNameChars()
        {
            return _nameChars;
        }

        public void SetNameChars(char[] value)
        {
            _nameChars = value;
        }

        public ushort GetNameSize()
        {
            return NameBufferLength;
        }

        public void SetNameSize(ushort value)
        {
            NameBufferLength = value;
        }

        public byte GetEntryType()
        {
            return _entryType;
        }

        public void SetEntryType(byte value)
        {
            _entryType = value;
        }

        public byte GetColor()
        {
            return _color;
        }

        public void SetColor(byte value)
        {
            _color = value;
        }

        public int GetLeftSibling()
        {
            return _leftSibling;
        }

        public void SetLeftSibling(int value)
        {
            _leftSibling = value;
        }

        public int GetRightSibling()
        {
            return _rightSibling;
        }

        public void SetRightSibling(int value)
        {
            _rightSibling = value;
        }

        public int GetChildId()
        {
            return _childId;
        }

        public void SetChildId(int value)
        {
            _childId = value;
        }

        public Guid GetClassId()
        {
            return _classId;
        }

        public void SetClassId(Guid value)
        {
            _classId = value;
        }

        public int GetStateBits()
        {
            return _stateBits;
        }

        public void SetStateBits(int value)
        {
            _stateBits = value;
        }



        public DateTime GetCreationTime()
        {
            return _creationTime;
        }

        public void SetCreationTime(DateTime value)
        {
            _creationTime = value;
        }

        public DateTime GetModifiedTime()
        {
            return _modifiedTime;
        }

        public void SetModifiedTime(DateTime value)
        {
            _modifiedTime = value;
        }

        public int GetStartSector()
        {
            return _startSector;
        }

        public void SetStartSector(int value)
        {
            _startSector = value;
        }

        public int GetStreamSize()
        {
            return _streamSize;
        }

        public void SetStreamSize(int value)
        {
            _streamSize = value;
        }

        /// <summary>
        /// Non-stream entries get null from ReadEntryData, which leaves the cache empty and repeats
        /// the read on every call. Unless SetData came first, the document must have a reader, and
        /// only OpenDocfile creates one.
        /// </summary>
        public byte[] GetData()
        {
			if (_data == null)
			{
				_data = _document.GetReader().ReadEntryData(this);
			}
            return _data;
        }

        public void SetData(byte[] value)
        {
            _data = value;
        }

        public override string ToString()
        {
            CfConstants.EntryKind objct = (CfConstants.EntryKind) _entryType;
            // Uses >= against the cutoff, matching the < test in ReadEntryData. With a cutoff of
            // 4096, a 4096-byte stream is LONG and a 4095-byte one is SHORT.
            string StreamType = (GetStreamSize() >= _document.GetHeader().GetMiniStreamCutoff()) ? "LONG" : "SHORT";
            string NodeColor = (GetColor() == 0) ? "RED" : "BLACK";
            return "Directory [" +
            GetName() + "]" +
            string.Format("\r\nName Size:\t\t{0}"+ 
                "\r\nEntry Type:\t\t{1}" +
                                       "\r\nNode Color:\t\t{2}" +
                                       "\r\nLeft ChildDId:\t\t{3}" +
                                       "\r\nRight ChildDId:\t\t{4}" +
                                       "\r\nMembers TreeNodeDId:\t{5}" +
                                       "\r\nUnique Identifier:\t{6}" +
                                       "\r\nUser Flags:\t\t{7}" +
                                       "\r\nCreation Time:\t\t{8}" +
                                       "\r\nLast Modification Time:\t{9}" +
                                       "\r\nFirst SectorId:\t\t{10}" +
                                       "\r\nStream Length:\t\t{11} ({12})",GetNameSize(), objct, NodeColor, GetLeftSibling(), GetRightSibling(), GetChildId(), GetClassId(), GetStateBits(), GetCreationTime(), GetModifiedTime(), GetStartSector(), GetStreamSize(), StreamType);
        }

        public string GetName()
        {
            if (_name == null)
			{
			    // The size counts bytes at two per char and includes one terminating char. A size
			    // of 10 gives 4 chars, while a size of 0 or 2 gives an empty name.
			    int length = GetNameSize() / 2 - 1;
				if (length <= 0)
				{
                    _name = String.Empty;
                }
				else
				{
					_name = new String(GetNameChars(), 0, length);
				}
			}

			return _name;
		}

        public void SetName(string value)
        {
			// 31 chars is the limit because the terminator written below must still fit in the
			// 32-char buffer.
			if (value.Length > 31)
				throw new Exception("Directory Entry Name exceeds 31 chars.");

			// Writes into the current buffer in place, so chars from an earlier, longer name stay
			// past the new terminator.
			value.ToCharArray().CopyTo(GetNameChars(), 0);
            GetNameChars()[value.Length] = (char)0;

			// Stores the byte count including the terminator: "Book" gives (4+1)*2 = 10. GetName
			// reverses this with size/2 - 1.
			SetNameSize((ushort)((value.Length + 1) * 2));
			this._name = value;
		}
    }
}
