/*
 * Records the user name of the writer: the current account name, or the fixed text UserName when
 * the Autotest feature is available, so output does not depend on who runs it. A parsed body
 * supplies the name instead.
 */
using System;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using Devart.Shell;
using System.Globalization;

namespace DataImportWizards
{
	internal class WriteAccessRecord : BiffRecord
	{
		private string userName;

		public WriteAccessRecord()
		{
			if (ServiceManager.Features.IsAvailable("Autotest"))
			{
				userName = "UserName";
			}
			else
			{
				userName = Environment.UserName;
			}

			Type = RecordTypes.WRITEACCESS;
		}

		public WriteAccessRecord(BiffRecord rec) : base(rec)
		{
			Read();
		}

		/// <summary>
		/// Fixed at 112 bytes, whatever the name length.
		/// </summary>
		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 112);
		}

		internal override void WriteBody(BinaryWriter w)
		{
			int iLen;

			base.WriteBody(w);

			// The declared length is the real name length, while the name is written padded with
			// spaces to 109 characters. userName keeps the padding afterwards, so ToString then
			// shows it.
			iLen = userName.Length;
			userName = userName.PadRight(109, ' ');

			WriteString(userName, iLen, w, LengthSize.Bit16, false);
		}

		internal override void Read()
		{
			BinaryReader br;

			br = new BinaryReader(new MemoryStream(Data));
			userName = ReadString(br, LengthSize.Bit16);
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[WriteAccess]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Name:\t{0}", userName));

			return base.ToString() + SB.ToString();
		}
	}
}
