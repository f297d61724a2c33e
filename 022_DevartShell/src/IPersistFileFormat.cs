/*
 * Saves to a path in a chosen format index; currentFormatIndex is passed by ref.
 */
using System.Collections;

namespace Devart.Shell
{
	public interface IPersistFileFormat
	{
		string FileName { get; set; }
		void GetFormatList(IList formatList, ref int currentFormatIndex);
		void Save(string targetFilePath, int formatIndex, bool saveCopy);
	}
}
