/*
 * Holds a continuation length together with rich-text and phonetic flags, a rich-text run count
 * and a phonetic size, as a plain value type.
 */
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	internal struct ContinueInfo
	{
#region Fields
		public int ContinueLength;
		public bool IsRichText;
		public bool IsPhonetic;
		public int RichTextRuns;
		public int PhoneticSize;
		/// <summary>
		/// Empty is left at the struct default of zeros and false, and IsEmpty reports that state
		/// as true.
		/// </summary>
		public static ContinueInfo Empty;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContinueInfo(int continueLength, bool richText, bool phonetic, int richTextRuns, int phoneticSize)
		{
			ContinueLength = continueLength;
			IsRichText = richText;
			IsPhonetic = phonetic;
			PhoneticSize = phoneticSize;
			RichTextRuns = richTextRuns;
		}
#endregion

#region Properties
		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ContinueLength == 0 && RichTextRuns == 0 && PhoneticSize == 0
					&& !IsRichText && !IsPhonetic;
			}
		}
#endregion
	}
}
