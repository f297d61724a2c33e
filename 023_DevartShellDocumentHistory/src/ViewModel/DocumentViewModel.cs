/*
 * Display wrapper for one DocumentInfo in a session list. Titles gain a trailing asterisk while
 * the document is modified, and the backup time and data size are formatted as text. A Description
 * property, if present and non-empty, is shown after a dash. Update swaps in a new model and
 * raises change notifications only for properties whose source values differ.
 */
using DevExpress.Mvvm;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.DocumentHistory.ViewModel
{
	internal class DocumentViewModel : BindableBase
	{
		private DocumentInfo documentInfo;

		public DocumentViewModel(SessionViewModel sessionViewModel, DocumentInfo documentInfo)
		{
			this.documentInfo = documentInfo;
		}

		internal DocumentInfo Document { get { return documentInfo; } }

		public string Title { get { return documentInfo.IsModified ? documentInfo.Title + "*" : documentInfo.Title; } }

		public string ShortTitle { get { return documentInfo.IsModified ? documentInfo.ShortTitle + "*" : documentInfo.ShortTitle; } }

		public string BackupTime { get { return TimeUtil.ToPrettyString(documentInfo.BackupTime); } }

		public string Description
		{
			get
			{
				object value = null;
				documentInfo.Properties?.TryGetValue("Description", out value);
				string description = value?.ToString();
				// For example, a Description of "report" gives "- report"; a missing, null or
				// empty value gives an empty string.
				return !string.IsNullOrEmpty(description) ? "- " + description : string.Empty;
			}
		}
		public string DataSize { get { return MiscUtils.GetSizeStringFromBytes(documentInfo.DataSize); } }

		/// <summary>
		/// Called after a backup, so all displayed values are refreshed without comparing them
		/// first.
		/// </summary>
		public void DocumentBackuped()
		{
			RaisePropertiesChanged(
				() => Title,
				() => ShortTitle,
				() => BackupTime,
				() => DataSize,
				() => Description);
		}

		internal void Update(DocumentInfo newModel)
		{
			var oldModel = documentInfo;
			documentInfo = newModel;
			if (newModel.IsModified != oldModel.IsModified || newModel.Title != oldModel.Title)
				RaisePropertiesChanged(nameof(Title));
			if (newModel.IsModified != oldModel.IsModified || newModel.ShortTitle != oldModel.ShortTitle)
				RaisePropertiesChanged(nameof(ShortTitle));
			if (newModel.DataSize != oldModel.DataSize)
				RaisePropertiesChanged(nameof(DataSize));
			if (newModel.BackupTime != oldModel.BackupTime)
				RaisePropertiesChanged(nameof(BackupTime));
			// Descriptions are compared as the strings read from Properties, so a new dictionary
			// holding the same text raises nothing.
			if (GetDescription(newModel) != GetDescription(oldModel))
				RaisePropertiesChanged(nameof(Description));
		}

		private string GetDescription(DocumentInfo documentInfo)
		{
			object value = null;
			documentInfo?.Properties?.TryGetValue("Description", out value);
			return value?.ToString();
		}
	}
}
