/*
 * Prunes timestamped history files in one folder, meaning files whose names end with a
 * 13-character "yyyyMMdd HHmm" stamp before the extension, as AddDateToFullFileName builds them.
 * Remove lists the matching files, SortAndDeleteOutdatedFiles turns that list in place into the
 * set to delete, and DeleteOutdatedFiles deletes them, logging to the optional output service.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Common
{
	public static class OutdatedFilesHelper
	{
		private static string HistoryFilePattern = "* ???????? ????.";

		public static void Remove(string targetPath, string fileExtensionName, int autoDeleteOldFilesMaxDays, int autoDeleteOldFilesMaxCount, IOutputService outputService = null)
		{
			List<string> historyFiles = Directory.GetFiles(targetPath, HistoryFilePattern + fileExtensionName, SearchOption.TopDirectoryOnly).ToList();

			SortAndDeleteOutdatedFiles(historyFiles, autoDeleteOldFilesMaxDays, autoDeleteOldFilesMaxCount, DateTime.Now);
			DeleteOutdatedFiles(targetPath, historyFiles, outputService);
		}

		public static string AddDateToFullFileName(string fileName, DateTime dateTime)
		{
			// Zero-padded fixed-width fields make ordinal string order match time order, which the
			// sort and the age check rely on; "dir\name.ext" becomes "dir\name yyyyMMdd HHmm.ext".
			string timePart = dateTime.ToString(@"yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture);
			string mainPart = Path.GetFileNameWithoutExtension(fileName);
			string directory = Path.GetDirectoryName(fileName);
			string extension = Path.GetExtension(fileName);

			string newFileName = mainPart + " " + timePart + extension;
			return Path.Combine(directory, newFileName);
		}

		private static void SortAndDeleteOutdatedFiles(List<string> filesList, int autoDeleteOldFilesMaxDays, int autoDeleteOldFilesMaxCount, DateTime currentTime)
		{
			if (filesList == null || filesList.Count == 0)
				return;

			#region Parse and sort

			// The 13-character stamp is read counting back from the end past the extension, which
			// all listed files share because the search pattern fixes it.
			int parseStart = 13 + Path.GetExtension(filesList[0]).Length;

			filesList.Sort(delegate(string fileName1, string fileName2)
				{
					return string.CompareOrdinal(fileName1.Substring(fileName1.Length - parseStart, 13), fileName2.Substring(fileName2.Length - parseStart, 13));
				});
			#endregion Parse and sort

			#region Delete days outdated and save them

			List<string> deletedByDays = null;

			if (autoDeleteOldFilesMaxDays > 0)
			{
				// Files stamped at or before now minus the day limit are pulled out and set aside,
				// so the count rule below applies only to the newer files.
				DateTime timeBorder = currentTime.AddDays(-autoDeleteOldFilesMaxDays);
				string delBorder = timeBorder.ToString(@"yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture); //strings implement > and < as comparision, it's quite valid.

				for (int i = 0; i < filesList.Count; ++i)
				{
					if (string.CompareOrdinal(filesList[i].Substring(filesList[i].Length - parseStart, 13), delBorder) <= 0)
					{
						string fileName = filesList[i];
						filesList.RemoveAt(i--);
						if (deletedByDays == null)
							deletedByDays = new List<string>();
						deletedByDays.Add(fileName);
					}
				}
			}

			#endregion Delete days outdated and save them

			#region Delete quantity outdated

			if (autoDeleteOldFilesMaxCount > 0)
			{
				// The list is oldest first, and its newest max−1 entries are removed from it so
				// they survive: with a limit of 5 and 7 files, 4 are kept and the 3 oldest stay to
				// be deleted. A limit of 0 or less deletes nothing by count.
				int maxCount = autoDeleteOldFilesMaxCount - 1;

				if (filesList.Count > maxCount)
					filesList.RemoveRange(filesList.Count - maxCount, maxCount);
				else
					filesList.Clear();
			}
			else
				filesList.Clear();

			#endregion Delete quantity outdated

			#region Restore days outdated

			if (deletedByDays != null)
				filesList.AddRange(deletedByDays);

			#endregion Restore days outdated
		}

		private static void DeleteOutdatedFiles(string directory, List<string> outdated, IOutputService outputService)
		{
			if (outdated != null)
			{
				foreach (string fileName in outdated)
				{
					try
					{
						string filePath = Path.Combine(directory, fileName);
						File.Delete(filePath);
						if (outputService != null)
							outputService.OutputString("General", string.Format(CultureInfo.CurrentCulture, SR.Log_AutoDeleteFile, filePath), false);
					}
					catch (IOException e)
					{
						// Without an output service, the IOException is rethrown and stops the
						// remaining deletions.
						if (outputService != null)
							outputService.OutputString("General", e.Message, false);
						else
							throw;
					}
				}
			}
		}
	}
}
