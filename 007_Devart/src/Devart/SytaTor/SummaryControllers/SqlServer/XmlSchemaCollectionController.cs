/*
 * Shows XML schema collections with only the inherited general and principal columns.
 */
namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class XmlSchemaCollectionController : AuthorizableObjectController
	{
	}
}
