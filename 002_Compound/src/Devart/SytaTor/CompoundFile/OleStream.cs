/*
 * A write-side stream handle for a directory entry. It holds a chain of sector ids and a cursor
 * into that chain, and hands the actual writing to CompoundFileWriter.
 */
using System.Collections.Generic;

namespace Devart.SytaTor.CompoundFile
{
    public class OleStream
    {
        private Compound.Writing.DirectoryEntry _entry;
        private Compound.Writing.CompoundFileWriter _writer;
        private int _length;
        private int _chainIndex;
        private int _sectorOffset;
        private List<int> _sidChain = new List<int>();

        internal OleStream(Compound.Writing.CompoundFileWriter writer, Compound.Writing.DirectoryEntry entry)
        {
            _writer = writer;
            _entry = entry;
        }

		public int Length
		{
			get { return _length; }
			set { _length = value; }
		}

		public List<int> SidChain
		{
			get { return _sidChain; }
		}

		public int CurChainIndex
		{
			get { return _chainIndex; }
		}

		public int SectorOffset
		{
			get { return _sectorOffset; }
			set { _sectorOffset = value; }
		}

        public void Write(byte[] data)
        {
            // Only the first write on an empty stream calls ZeroFillStream and moves the cursor to
            // the first sector id. Setting the length to 4096 keeps later writes from repeating
            // that step.
            if (_length == 0)
            {
                _writer.ZeroFillStream(this);
                ResetChainEnum();
                NextChain();
                _length = 4096;
            }
            _writer.WriteStreamData(this, data);
        }

        public void ResetChainEnum()
        {
            _chainIndex = -1;
        }

        public int NextChain()
        {
            // Pre-increments, so after ResetChainEnum the first call returns SidChain[0]. Stepping
            // past the end throws ArgumentOutOfRangeException.
            return SidChain[++_chainIndex];
        }

        public override string ToString()
        {
            return _entry.GetName();
        }
    }
}
