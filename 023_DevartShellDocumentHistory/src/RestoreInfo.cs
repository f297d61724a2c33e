/*
 * Presents a stored document entry to the restore provider: the file name as the moniker, the
 * saved flag, the stored content stream and typed property lookup.
 */
namespace Devart.Shell.DocumentHistory
{
	using System.IO;

	/// <summary>
	/// Specifies a restore info.
	/// </summary>
	internal class RestoreInfo : IRestoreInfo
	{
		private DocumentInfo documentInfo;

		public RestoreInfo(DocumentInfo documentInfo)
		{
			this.documentInfo = documentInfo;
		}

		public string Moniker
		{
			get { return documentInfo.FileName; }
		}

		public bool Saved
		{
			get { return documentInfo.IsSaved; }
		}

		public Stream GetReadStream()
		{
			var stream = new RestoreStream(documentInfo.DocumentId);
			// Returns null rather than an empty stream when nothing was stored.
			if (!stream.HasContent)
			{
				stream.Dispose();
				stream = null;
			}

			return stream;
		}

		public bool GetValue<T>(string valueName, out T value)
		{
			object v = null;
			// False with a default value when there are no properties, the key is missing or the
			// value is not a T; for example, an int asked for as a string gives false and null.
			bool result = documentInfo.Properties != null &&
				documentInfo.Properties.TryGetValue(valueName, out v) && v is T;
			value = !result ? default(T) : (T) v;
			return result;
		}
	}
}
