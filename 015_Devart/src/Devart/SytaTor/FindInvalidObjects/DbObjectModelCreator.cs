/*
 * Builds database-object models from a parsed full name. The object and database parts become
 * names handled by the provider's schema name converter, and the object's parent is a database
 * model on the same server location. The connection support passed in must also implement
 * IContainerObject, whose name labels the location, or the cast throws.
 */
using System.Collections.Specialized;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
	public class DbObjectModelCreator : IDbObjectModelCreator
	{
		protected IServerLocation location;
		protected ISchemaObjectNameConverter nameConverter;

		public DbObjectModelCreator(IDataConnectionSupport connectionSupport)
		{
			IIocContainer container = ServiceManager.GetContainer(connectionSupport.Provider);
			nameConverter = container.Resolve<ISchemaObjectNameConverter>();
			location = new ServerLocation(((IContainerObject)connectionSupport).Name, connectionSupport);
		}

		public virtual IDbObjectModel GetDbObjectModel(NameValueCollection fullNameParts, string type)
		{
			// These keys match FindInvalidObjectsConstants.NamePartObject and NamePartDatabase; a
			// missing key gives a null name from NameValueCollection.
			var objectName = new ObjectModelName(nameConverter) {Name = fullNameParts["object"]};
			var databaseName = new ObjectModelName(nameConverter) {Name = fullNameParts["database"]};

			return new DbObjectModel(objectName, DbObjectType.FromString(type), location)
			{
				Parent = new DbObjectReference
				{ Object = new DatabaseModel(databaseName, location)}
			};
		}
	}
}
