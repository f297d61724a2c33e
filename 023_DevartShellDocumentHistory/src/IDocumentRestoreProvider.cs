namespace Devart.Shell.DocumentHistory
{
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Threading.Tasks;

	/// <summary>
	/// Given by the host, whose documents the history stores: it opens a stored document again, adds the values
	/// it needs for that to the stored record, and names the document's category.
	/// </summary>
	[Guid("632B326C-7FC4-43CB-A95A-C205D388BFBE")]
	public interface IDocumentRestoreProvider
	{
		/// <summary>Opens the document described by <paramref name="info"/>; null when it can't be.</summary>
		Task<IStorableDocument> LoadAsync(IRestoreInfo info);

		void SaveProperties(IStorableDocument document, IStoreInfo info);

		ICategory GetCategory(IRestoreInfo info);
	}

	/// <summary>
	/// A document of the host that the history can store: its titles and state, and its content written on request.
	/// </summary>
	public interface IStorableDocument : IDocument
	{
		string Title { get; }

		string ShortTitle { get; }

		/// <summary>Setting true activates the document in the host.</summary>
		bool IsActive { get; set; }

		/// <summary>The document has a file on disk that holds its saved content.</summary>
		bool SavedToFileSystem { get; }

		/// <summary>The document is loaded far enough for its content to be stored.</summary>
		bool IsReady { get; }

		void SaveContent(IStoreContent content);
	}

	/// <summary>
	/// A document that tells whether its content changed since it was last stored.
	/// </summary>
	public interface IVersionableDocument
	{
		bool NeedSaveAgain { get; }
	}

	/// <summary>
	/// A stored document as the restore provider reads it.
	/// </summary>
	public interface IRestoreInfo
	{
		string Moniker { get; }

		bool Saved { get; }

		/// <summary>The stored content, or null when none is stored.</summary>
		Stream GetReadStream();

		bool GetValue<T>(string valueName, out T value);
	}

	/// <summary>
	/// Values the restore provider keeps with a stored document.
	/// </summary>
	public interface IStoreInfo
	{
		void SetValue<T>(string valueName, T value);
	}

	/// <summary>
	/// Where a document writes its content to be stored.
	/// </summary>
	public interface IStoreContent
	{
		Stream GetWriteStream();
	}
}
