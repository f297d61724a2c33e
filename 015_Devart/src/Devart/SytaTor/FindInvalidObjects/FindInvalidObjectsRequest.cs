/*
 * Payload that names one connection and a set of database names for a request.
 */
namespace Devart.SytaTor.FindInvalidObjects
{
	internal class FindInvalidObjectsRequest
	{
		public IDataConnection Connection { get; set; }

		public string[] Databases { get; set; }
	}
}
