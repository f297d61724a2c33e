using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// The CONTINUE record continues large records that cannot otherwise fit into 8224 bytes.
	/// </summary>
	internal class ContinueRecord : BiffRecord
	{
		/// <summary>
		/// A value of 0 means the last string is written with its full character count.
		/// </summary>
		private int _length;
		private List<string> _strings = new List<string>();
		/// <summary>
		/// By default the first list entry is the string flag of a continued label, not a full
		/// string.
		/// </summary>
		private bool _isLabelContinue = true;
		
		public ContinueRecord() 
		{
			Type = RecordTypes.CONTINUE;
		}

		public ContinueRecord(BiffRecord record) : base (record)
		{
			this.Read();
		}


		public void SetFirstIsContinued(bool value)
		{
			_isLabelContinue = value;
		}

		public void SetLastLength(int value)
		{
			_length = value;
		}


		public List<string> GetStrings()
		{
			return _strings;
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// Every entry is counted with a 16-bit length prefix, including the first one, which
			// WriteStrings writes without a prefix when _isLabelContinue is set.
			int length = 0;
			foreach (string s in _strings)
			{
				length += GetStringLength(s, LengthSize.Bit16, true);
			}
			// A total above 65535 wraps in this cast. Callers are expected to keep the combined
			// strings within MaxContentSize.
			return (ushort)(base.ComputeSize() + length);
		}

		/// <summary>
		/// Serializes record to stream.
		/// </summary>
		/// <param name="stream">
		/// The stream.
		/// </param>
		internal override void Save(Stream stream)
		{
			SaveWithTracker( stream, null);
		}

		/// <summary>
		/// Writes the wstring.
		/// </summary>
		/// <param name="stream">Target stream.</param>
		/// <param name="dbcellArray">DBCELL helper.</param>
		internal void SaveWithTracker(Stream stream, DbCellBuilder dbcellArray)
		{
			// The size is stored before writing because WriteStrings adjusts it and then writes it
			// into the header.
			SetSize(ComputeSize());
			MemoryStream mstream = new MemoryStream(this.GetSize());
			BinaryWriter writer = new BinaryWriter(mstream, System.Text.Encoding.Unicode);

			WriteStrings(writer, dbcellArray);
			mstream.WriteTo(stream);
			mstream.Dispose();
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		/// <param name="dbcellArray">DBCELL helper.</param>
		internal void WriteStrings(BinaryWriter writer, DbCellBuilder dbcellArray)
		{
			if (_isLabelContinue)
			{
				// The first entry is written without its 2-byte length prefix, so those 2 bytes
				// come off the size counted by ComputeSize. This must run before base.WriteBody
				// writes the header.
				SetSize((ushort) (this.GetSize() - 2));
			}

			base.WriteBody(writer);
			
			for (int i=0; i < _strings.Count; ++i)
			{
				string s = _strings[i];

				if (i == 0 && _isLabelContinue)
				{
					// the first string is a string flag
					WriteString(s, s.Length, writer, LengthSize.None, true);
				}
				else
				{
					if (dbcellArray != null)
					{
						// The stream position is recorded before each string with a length prefix,
						// so offsets point at the start of each string; the flag entry gets no
						// offset.
						dbcellArray.RecordOffset(writer.BaseStream.Position);
					}

					// Only the final string can be cut short, to _length characters, when a string
					// spills into a following record.
					if (i == _strings.Count - 1 && _length != 0)
					{
						WriteString(s, _length, writer, LengthSize.Bit16, true);
					}
					else
					{
						WriteString(s, s.Length, writer, LengthSize.Bit16, true);
					}
				}
			}
		}
	}
}
