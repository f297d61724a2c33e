/*
 * Builds and parses the WRITEACCESS record, which carries a user name: the current user, or the
 * literal "UserName" when the "Autotest" feature is available.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Excel
{
    internal class WriteAccess : BiffRecord
	{
		private string _userName;			

		/// <summary>
		/// Initializes a new instance of the WRITEACCESS class
		/// </summary>
		public WriteAccess()
		{
			_userName = ServiceManager.Features.IsAvailable("Autotest") ? "UserName" : System.Environment.UserName;
			Type = RecordTypes.WRITEACCESS;
		}
		
		/// <summary>
		/// Initializes a new instance of the WRITEACCESS class
		/// </summary>
		public WriteAccess(BiffRecord record)
			: base(record)
		{
			Read();
		}

		internal override ushort ComputeSize()
		{
			// 112 is 2 length bytes + 1 option byte + the 109 name characters padded in WriteBody.
			return (ushort)(base.ComputeSize() + 112);
		}

		internal override void WriteBody(BinaryWriter writer)
        {
			base.WriteBody(writer);
			
			int nameLength = _userName.Length;
			// The length written below is the unpadded name length, so a 5-character name is
			// stored as length 5 followed by 109 ASCII bytes; afterwards _userName keeps the
			// padded value.
			_userName = _userName.PadRight(109, ' '); //109 is length of field in Excel document

			WriteString(_userName, nameLength, writer, LengthSize.Bit16, false);
		}

		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));

			_userName = ReadString(reader, LengthSize.Bit16);			
		}

		public override string ToString()
		{
			StringBuilder resultString = new StringBuilder();

			resultString.AppendLine("[WriteAccess]");
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "Name:\t{0}", this._userName));

			return base.ToString() + resultString.ToString();
		}
	}
}
