/*
 * Name-part key for the schema segment of an object's full name.
 */
namespace Devart.SytaTor.FindInvalidObjects
{
    public class SqlServerFindInvalidObjectsConstants
    {
        public const string NamePartSchema = "schema";
    }
}
