namespace Devart.Shell
{
	/// <summary>
	/// Интерфейс объекта, версия которого увеличивается при изменении объекта.
	/// </summary>
	public interface IVersionable 
	{
		/// <summary>
		/// Compare versions to tell whether the object changed since it was last read.
		/// </summary>
		int Version { get; }
	}
}
