using System.Collections.Specialized;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	/// <summary>
	/// 	Represents a specific DB object creator implementation.
	/// </summary>
	public interface IDbObjectModelCreator
	{
		/// <summary>
		/// 	Gets a new <see cref="IDbObjectModel"/> instance.
		/// </summary>
		/// <param name="fullNameParts"> The DB object name parts. </param>
		/// <param name="type"> The type of DB object. </param>
		/// <returns> The created <see cref="IDbObjectModel"/> instance. </returns>
		IDbObjectModel GetDbObjectModel(NameValueCollection fullNameParts, string type);
	}
}
