/*
 * Builds the tabular summaries (column schema plus one object array per row) that a summary window
 * shows for connections, object collections and individual database objects. Each controller finds
 * the controller for another object through ISummaryWindowService by the object's runtime type and
 * delegates to it. For example, a connection either wraps its children in an extended collection
 * for the collection controller, or hands its current database to the database controller's
 * GetConnectionProperties. Every row shown starts with the object itself, its image and its name,
 * in the same positions as the matching column schema. Child objects are loaded while the
 * connection is locked, and it is unlocked in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DbColumn = Devart.SytaTor.DbObjects.DbColumn;
using Devart.Shell;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Acts as the root of the hierarchy, since it reports no parent, and summarises a connection
	/// as either its list of databases or its current database.
	/// </summary>
	public class ConnectionSummaryController : DbCollectionSummaryController
	{
		public override ISummaryObject GetParent(ISummaryObject summaryObject)
		{
			return null;
		}

		public override int GetIconIndex(ISummaryObject summaryObject)
		{
			// Only connection objects get this fixed icon; anything else falls back to the
			// collection controller, which expects a DbObjectCollection.
			if (summaryObject is IDataConnectionSupport)
			{
				return 1003;
			}
			return base.GetIconIndex(summaryObject);
		}

		protected override ISummaryProperties GetProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			IDataConnectionSupport dataConnectionSupport = summaryObject as IDataConnectionSupport;
			// Spins until the connection's hierarchy has finished refreshing and checks for
			// cancellation on every pass, including once when no refresh is running; summaryObject
			// must implement IDataConnectionSupport.
			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
				{
					throw new OperationCanceledException();
				}
			}
			while (dataConnectionSupport.Hierarchy.IsRefreshing);
			// In Default schema mode, the connection's children are wrapped in a collection titled
			// Databases. IDbObject items become its members; any other item is added as a
			// subcollection through an as-cast.
			if (dataConnectionSupport.SchemaType == SchemaType.Default)
			{
				ArrayList arrayList = new ArrayList();
				(dataConnectionSupport as IContainerObject).CreateChildren(arrayList, null, forceRefresh, dataConnectionSupport.SchemaType, asyncOperation);
				DbObjectExtendedCollection dbObjectExtendedCollection = new DbObjectExtendedCollection(dataConnectionSupport, GlossaryRes.Databases, null);
				foreach (object item in arrayList)
				{
					if (item is IDbObject)
					{
						dbObjectExtendedCollection.Add(item as IDbObject);
					}
					else
					{
						dbObjectExtendedCollection.SubCollections.Add(item as IDbObjectCollection);
					}
				}
				return base.GetProperties(dbObjectExtendedCollection, forceRefresh, asyncOperation, onStartInternalOperationHandler);
			}
			// Any other schema mode shows only the database named by the connection, described
			// first. This returns null when that database is not found or no controller is
			// registered for its type.
			ISummaryObject database = dataConnectionSupport.FindDatabase(dataConnectionSupport.Database, null);
			if (database != null)
			{
				((IDbObject)(object)database).Describe(forceRefresh);
				DbDatabaseSummaryController dbDatabaseSummaryController = (DbDatabaseSummaryController)ServiceManager.Container.Resolve<ISummaryWindowService>().GetController(database.GetType());
				if (dbDatabaseSummaryController != null)
				{
					return dbDatabaseSummaryController.GetConnectionProperties(database, forceRefresh, asyncOperation, onStartInternalOperationHandler);
				}
			}
			return null;
		}

		protected override ISummaryObject CreateSummaryObject(IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectFullName, string subObjectType)
		{
			// Invalid connections produce no summary object.
			if (connectionSupport.DataConnection.IsValid)
			{
				return connectionSupport as ISummaryObject;
			}
			return null;
		}
	}

	public class DbCollectionSummaryController : SummaryController
	{
		/// <summary>
		/// Item types whose object count is worked out by a recursive walk of their children,
		/// instead of the collection's own Count.
		/// </summary>
		private string[] folders = new string[7] { "Programmability", "ServiceBroker", "Storage", "SecurityObject", "Function", "UserType", "ExternalResources" };

		public override ISummaryObject GetParent(ISummaryObject summaryObject)
		{
			return (summaryObject as DbObjectCollection).OwnerObject;
		}

		public override ISummaryObject GetChild(ISummaryObject summaryObject, string childName)
		{
			// An extended collection first looks for a matching subcollection anywhere below it,
			// and only then uses the base lookup.
			if (summaryObject is DbObjectExtendedCollection c && FindSubCollection(c, childName) is ISummaryObject result)
			{
				return result;
			}
			return base.GetChild(summaryObject, childName);
		}

		/// <summary>
		/// Depth-first search where the first match wins. A subcollection's own ItemType is tested
		/// before its children: with subcollections A ("Tables") and extended B holding C
		/// ("Views"), searching for "Views" tests A, then B, then finds C inside B.
		/// </summary>
		private ISummaryObject FindSubCollection(DbObjectExtendedCollection c, string itemType)
		{
			foreach (IDbObjectCollection subCollection in c.SubCollections)
			{
				if (subCollection.ItemType == itemType)
				{
					return (ISummaryObject)subCollection;
				}
				if (subCollection is DbObjectExtendedCollection c2 && FindSubCollection(c2, itemType) is ISummaryObject result)
				{
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// On a forced refresh every item is reset first, and itemsReset records this so
		/// FillCollection below is not asked to refresh a second time.
		/// </summary>
		protected override ISummaryProperties GetProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			DbObjectExtendedCollection dbObjectExtendedCollection = summaryObject as DbObjectExtendedCollection;
			DbObjectCollection dbObjectCollection = (DbObjectCollection)(object)summaryObject;
			bool itemsReset = false;
			// Only collections with an owner object reset their items and load their children
			// here.
			if (dbObjectCollection.OwnerObject != null)
			{
				if (forceRefresh)
				{
					foreach (DbObject item in ((CollectionBase)dbObjectCollection))
					{
						item.ResetDescribe();
					}
					itemsReset = true;
				}
				DescribeSubCollection(forceRefresh, asyncOperation, dbObjectCollection);
			}
			SummaryController summaryController = null;
			// The first item decides which controller renders every item row, so the items are
			// taken to be of one type. An empty collection with no subcollections has nothing to
			// show.
			IDbObject dbObject = ((dbObjectCollection.Count > 0) ? dbObjectCollection[0] : null);
			if (dbObject != null)
			{
				summaryController = (SummaryController)ServiceManager.Container.Resolve<ISummaryWindowService>().GetController(dbObject.GetType());
			}
			else if (dbObjectExtendedCollection == null || dbObjectExtendedCollection.SubCollections.Count == 0)
			{
				return null;
			}
			// Items with no owner object that are not databases are described in bulk. In
			// ServerSchema mode the connection's current database name is used as the owner;
			// otherwise the item's own Owner is used.
			if (dbObject != null && dbObject.OwnerObject == null && !(dbObject is IDatabase))
			{
				FillCollection(dbObject.ConnectionSupport, dbObjectCollection, (dbObject.ConnectionSupport.SchemaType == SchemaType.ServerSchema) ? dbObject.ConnectionSupport.Database : dbObject.Owner, onStartInternalOperationHandler, !itemsReset && forceRefresh);
			}
			ISummaryProperties summaryProperties = new SummaryProperties();
			// Columns come from the item controller when there are items; otherwise they come from
			// this controller's four-column schema.
			foreach (SummaryPropertyColumn propertySchema in ((summaryController != null) ? summaryController.GetPropertySchema(summaryObject) : GetPropertySchema(summaryObject)))
			{
				summaryProperties.Columns.Add(propertySchema);
			}
			bool hasItems = dbObjectCollection.Count > 0;
			if (dbObjectExtendedCollection != null)
			{
				foreach (DbObjectCollection subCollection in dbObjectExtendedCollection.SubCollections)
				{
					// When the collection has items of its own, subcollection rows use the short
					// three-value form without loading anything. Otherwise each subcollection is
					// loaded (only if this collection has an owner object) and its row carries an
					// object count.
					if (hasItems)
					{
						summaryProperties.Values.Add(FillRow(subCollection, describeSubCollection: false));
					}
					else
					{
						if (dbObjectCollection.OwnerObject != null)
						{
							subCollection.CreateChildren(null, null, forceRefresh, subCollection.ConnectionSupport.SchemaType, asyncOperation);
						}
						summaryProperties.Values.Add(FillRow(subCollection, describeSubCollection: true));
					}
				}
			}
			if (hasItems)
			{
				// summaryController is non-null here, because hasItems means the first item
				// existed.
				foreach (ISummaryObject summaryItem in (CollectionBase)dbObjectCollection)
				{
					summaryProperties.Values.Add(summaryController.GetDataRow(summaryItem));
				}
				return summaryProperties;
			}
			return summaryProperties;
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			DbObjectCollection collection = (DbObjectCollection)(object)summaryObject;
			return GetDataRow(collection, collection.Count);
		}

		public object[] GetDataRow(DbObjectCollection collection, int count)
		{
			Image image = GetImage(collection);
			// Folder types replace Count with a recursive count. For example, ItemType "Storage"
			// is found in folders and gets CalculateObjectCount, while "Table" keeps
			// collection.Count.
			if (Array.IndexOf(folders, collection.ItemType) != -1)
			{
				count = CalculateObjectCount(collection, null);
			}
			return new object[4]
			{
				collection,
				image,
				collection.Name,
				count
			};
		}

		public override int GetIconIndex(ISummaryObject summaryObject)
		{
			DbObjectCollection dbObjectCollection = (DbObjectCollection)(object)summaryObject;
			// The icon key is the item type plus "Folder"; for example, ItemType "Table" looks up
			// "TableFolder".
			return dbObjectCollection.ConnectionSupport.DbObjectNodeFactory.GetNodeImageIndex(dbObjectCollection.ItemType + "Folder");
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject summaryObject)
		{
			// Positions match the four values of GetDataRow: object, image, name and count.
			return new List<SummaryPropertyColumn>(3)
			{
				new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image)),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string)),
				new SummaryPropertyColumn(DbStringsRes.ObjectsNumber, typeof(int))
			};
		}

		/// <summary>
		/// Loads the collection's children with an empty command on a locked connection, and
		/// unlocks it in finally so a failed load does not leave the connection locked.
		/// </summary>
		protected virtual void DescribeSubCollection(bool forceRefresh, IAsyncOperation asyncOperation, DbObjectCollection collection)
		{
			IDataConnectionSupport connectionSupport = collection.ConnectionSupport;
			IDbCommandExtension dbCommandExtension = connectionSupport.CreateCommand(string.Empty);
			dbCommandExtension.Connection = connectionSupport.LockIDbConnection(null);
			try
			{
				collection.CreateChildren(null, dbCommandExtension, forceRefresh, collection.ConnectionSupport.SchemaType, asyncOperation);
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(dbCommandExtension.Connection, true, false);
			}
		}

		/// <summary>
		/// With describeSubCollection the full counted row comes from GetDataRow; without it only
		/// object, image and name are returned, so nothing is loaded.
		/// </summary>
		private object[] FillRow(ISummaryObject cs, bool describeSubCollection)
		{
			if (describeSubCollection)
			{
				return GetDataRow(cs);
			}
			DbObjectCollection dbObjectCollection = (DbObjectCollection)(object)cs;
			Image image = GetImage(dbObjectCollection);
			return new object[3] { dbObjectCollection, image, dbObjectCollection.Name };
		}

		/// <summary>
		/// Describes a whole collection in one describer run, using the describer from the
		/// provider's own container.
		/// </summary>
		private static void FillCollection(IDataConnectionSupport connectionSupport, IDbObjectCollection itemCollection, string owner, OnStartInternalOperationHandler onStartInternalOperationHandler, bool forceRefresh)
		{
			IDbObjectDescriber dbObjectDescriber = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IDbObjectDescriber>();
			if (onStartInternalOperationHandler != null)
			{
				// The handler receives the describer before any of its settings are made.
				onStartInternalOperationHandler(dbObjectDescriber);
			}
			dbObjectDescriber.ForceRefresh = forceRefresh;
			dbObjectDescriber.CriteraContainsAllDatabaseObjects = true;
			dbObjectDescriber.CacheObjects = true;
			dbObjectDescriber.GroupName = itemCollection.ItemType;
			// Cancels every group except ViewOptions, Comment and TriggerEvents, so only those are
			// described for the summary.
			dbObjectDescriber.GroupDescribing += delegate(object sender, GroupDescribingEventArgs e)
			{
				if (e.GroupName != "ViewOptions" && e.GroupName != "Comment" && e.GroupName != "TriggerEvents")
				{
					e.Cancel = true;
				}
			};
			dbObjectDescriber.DatabaseName = owner;
			dbObjectDescriber.ConnectionSupport = connectionSupport;
			// A forced refresh clears the criteria. Otherwise the criteria are the items whose
			// Owner equals owner exactly; with owner "A" and items owned by "A" and "B", only the
			// "A" item is described.
			if (forceRefresh)
			{
				dbObjectDescriber.Criteria = null;
			}
			else
			{
				List<IDbObject> list = new List<IDbObject>();
				foreach (IDbObject item in itemCollection)
				{
					if (item.Owner == owner)
					{
						list.Add(item);
					}
				}
				IDbObject[] array = new IDbObject[list.Count];
				list.CopyTo(array, 0);
				object[] criteria = array;
				dbObjectDescriber.Criteria = criteria;
			}
			dbObjectDescriber.Invoke();
		}

		/// <summary>
		/// Counts database objects below a container. Dependencies are skipped, each IDbObject adds
		/// one, and any other child is treated as a container and counted recursively. For example,
		/// a folder with two objects and a subfolder holding three objects and one dependency
		/// yields 5.
		/// </summary>
		private int CalculateObjectCount(IContainerObject containerObject, IAsyncOperation asyncOperation)
		{
			int num = 0;
			List<object> list = new List<object>();
			containerObject.CreateChildren(list, null, forceRefresh: false, SchemaType.Default, asyncOperation);
			foreach (object item in list)
			{
				if (!(item is IDbDependency))
				{
					if (item is IDbObject)
					{
						num++;
					}
					else
					{
						num += CalculateObjectCount(item as IContainerObject, asyncOperation);
					}
				}
			}
			return num;
		}

		protected override ISummaryObject CreateSummaryObject(IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectFullName, string subObjectType)
		{
			if (!connectionSupport.DataConnection.IsValid)
			{
				return null;
			}
			// With a main object name, the connection's children are created first, and the
			// returned list is discarded. The named object is then created by type, and its
			// controller resolves subObjectFullName. If subObjectType is given, this controller
			// looks that type up as a subcollection of the result.
			if (!string.IsNullOrEmpty(mainObjectFullName))
			{
				ArrayList arrayList = new ArrayList();
				try
				{
					((IContainerObject)connectionSupport).CreateChildren(arrayList, null, forceRefresh: false, connectionSupport.SchemaType, null);
				}
				finally
				{
					arrayList.Clear();
				}
				IDbObject dbObject = connectionSupport.CreateObjectByType(mainObjectFullName, isReferenceCreate: true, withPropWarn: true, throwExceptions: false, null, new string[1] { mainObjectType });
				if (dbObject == null)
				{
					return null;
				}
				ISummaryObject child = ((SummaryController)ServiceManager.Container.Resolve<ISummaryWindowService>().GetController(dbObject.GetType())).GetChild(dbObject, subObjectFullName);
				if (subObjectType == null)
				{
					return child;
				}
				return GetChild(child, subObjectType);
			}
			// Without a main object, the sub-object is looked up directly under the connection by
			// its own controller.
			return ((SummaryController)ServiceManager.Container.Resolve<ISummaryWindowService>().GetController(connectionSupport.GetType())).GetChild((ISummaryObject)connectionSupport, subObjectFullName);
		}
	}

	/// <summary>
	/// Shows a column as its DDL text and picks the icon from its primary-key flag.
	/// </summary>
	public abstract class DbColumnSummaryController : DbObjectSummaryController
	{
		protected override string GetText(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			DbColumn dbColumn = (DbColumn)(object)summaryObject;
			return dbColumn.GetDdlText(null, dbColumn.ServerInformation);
		}

		public override int GetIconIndex(ISummaryObject summaryObject)
		{
			if (((DbColumn)(object)summaryObject).IsPrimary)
			{
				return 3902;
			}
			return 1042;
		}
	}

	/// <summary>
	/// Describes constraints in a five-column table that adds Unique and Type to the standard
	/// object, image and name columns.
	/// </summary>
	public abstract class DbConstraintSummaryController : DbObjectSummaryController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			IDbObject dbObject = summaryObject as IDbObject;
			object constraintType = string.Empty;
			object unique = false;
			if (summaryObject is DbUniqueKey dbUniqueKey)
			{
				if (dbUniqueKey.IsPrimary)
				{
					constraintType = GlossaryRes.PrimaryKey;
				}
				else
				{
					constraintType = GlossaryRes.UniqueKey;
				}
				unique = dbUniqueKey.Unique;
			}
			else if (summaryObject is DbForeignKey dbForeignKey)
			{
				// Foreign keys start with DBNull values and keep them when Describe throws
				// DbException or NotExistedException, so a key that cannot be described shows
				// empty cells instead of failing the summary. Check constraints keep Unique false,
				// and other kinds keep an empty type.
				constraintType = DBNull.Value;
				unique = DBNull.Value;
				try
				{
                    dbForeignKey.Describe(forceRefresh: false);
					constraintType = GlossaryRes.ForeignKey;
					unique = dbForeignKey.Unique;
				}
				catch (DbException)
				{
				}
				catch (NotExistedException)
				{
				}
			}
			else if (summaryObject is DbCheckConstraint)
			{
				constraintType = GlossaryRes.CheckConstraint;
			}
			return new ArrayList
			{
				dbObject,
				GetImage(summaryObject),
				dbObject.Name,
				unique,
				constraintType
			}.ToArray();
		}

		public override int GetIconIndex(ISummaryObject summaryObject)
		{
			// Only primary unique keys get their own icon; every other constraint uses the base
			// icon.
			if (summaryObject is DbUniqueKey dbUniqueKey && dbUniqueKey.IsPrimary)
			{
				return 1014;
			}
			return base.GetIconIndex(summaryObject);
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject summaryObject)
		{
			return new SummaryPropertyColumn[5]
			{
				new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 100),
				new SummaryPropertyColumn(GlossaryRes.Unique, typeof(bool), 70),
				new SummaryPropertyColumn(GlossaryRes.Type, typeof(string), 100)
			};
		}
	}

	/// <summary>
	/// Summarises a database as one counted row per object collection; its parent is its
	/// connection, and child lookup tries the database's named collections first.
	/// </summary>
	public abstract class DbDatabaseSummaryController : DbObjectSummaryController
	{
		public override ISummaryObject GetParent(ISummaryObject summaryObject)
		{
			return ((IDatabase)(object)summaryObject).ConnectionSupport as ISummaryObject;
		}

		public override ISummaryObject GetChild(ISummaryObject summaryObject, string childName)
		{
			return ((DbDatabase)(object)summaryObject).GetObjectCollection(childName) ?? base.GetChild(summaryObject, childName);
		}

		/// <summary>
		/// Public entry point that lets ConnectionSummaryController reach the protected
		/// GetProperties.
		/// </summary>
		public ISummaryProperties GetConnectionProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			return GetProperties(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
		}

		protected override ISummaryProperties GetProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			DbDatabase dbDatabase = summaryObject as DbDatabase;
			ArrayList arrayList = new ArrayList();
			((IContainerObject)(object)dbDatabase).CreateChildren(arrayList, null, forceRefresh, dbDatabase.ConnectionSupport.SchemaType, asyncOperation);
			return LoadDatabaseObjectsDescribed(dbDatabase.Name, arrayList, dbDatabase.ConnectionSupport, asyncOperation);
		}

		/// <summary>
		/// The command, and with it the connection lock, is created only when the first unfilled
		/// collection is met, so if every collection is already filled nothing is locked.
		/// Cancellation is checked before each collection, and the lock is released in finally.
		/// Each entry of objectCollections must be a DbObjectCollection.
		/// </summary>
		protected virtual void FillProperties(ISummaryProperties properties, string databaseName, IList objectCollections, DbCollectionSummaryController collectionController, IDataConnectionSupport connectionSupport, IAsyncOperation asyncOperation)
		{
			IDbCommandExtension dbCommandExtension = null;
			try
			{
				foreach (DbObjectCollection objectCollection in objectCollections)
				{
					if (asyncOperation != null && asyncOperation.CancelRequested)
					{
						throw new OperationCanceledException();
					}
					if (!objectCollection.Filled)
					{
						if (dbCommandExtension == null)
						{
							dbCommandExtension = connectionSupport.CreateCommand("");
							dbCommandExtension.Connection = connectionSupport.LockIDbConnection(null);
						}
						objectCollection.CreateChildren(null, dbCommandExtension, forceRefresh: false, connectionSupport.SchemaType, asyncOperation);
					}
					properties.Values.Add(collectionController.GetDataRow(objectCollection));
				}
			}
			finally
			{
				if (dbCommandExtension != null)
				{
					connectionSupport.UnlockIDbConnection(dbCommandExtension.Connection, false, false);
				}
			}
		}

		private ISummaryProperties LoadDatabaseObjectsDescribed(string databaseName, IList objectCollections, IDataConnectionSupport connectionSupport, IAsyncOperation asyncOperation)
		{
			ISummaryProperties summaryProperties = new SummaryProperties();
			DbCollectionSummaryController dbCollectionSummaryController = new DbCollectionSummaryController();
			// The collection controller's schema ignores its argument, so null is passed.
			foreach (SummaryPropertyColumn propertySchema in dbCollectionSummaryController.GetPropertySchema(null))
			{
				summaryProperties.Columns.Add(propertySchema);
			}
			FillProperties(summaryProperties, databaseName, objectCollections, dbCollectionSummaryController, connectionSupport, asyncOperation);
			return summaryProperties;
		}
	}

	/// <summary>
	/// Rows and text describe the object a dependency refers to, not the dependency itself.
	/// </summary>
	public abstract class DbDependencySummaryController : DbViewSummaryController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			DbObject referencedObject = ((DbDependency)(object)summaryObject).ReferencedObject;
			return new ArrayList
			{
				referencedObject,
				GetImage(referencedObject),
				referencedObject.Name,
				SytaTorUtils.GetStringResourceByType(referencedObject.ObjectType, false)
			}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject summaryObject)
		{
			return new SummaryPropertyColumn[4]
			{
				new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(GlossaryRes.Type, typeof(string), 100)
			};
		}

		protected override string GetText(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			if (summaryObject is IDbDependency dbDependency)
			{
				// For a dependency, the DDL text is produced for its referenced object.
				return base.GetText(dbDependency.ReferencedObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
			}
			return base.GetText(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
		}
	}

	/// <summary>
	/// Chooses one icon for unique indexes and another for all other indexes.
	/// </summary>
	public abstract class DbIndexSummaryController : DbObjectSummaryController
	{
		public override int GetIconIndex(ISummaryObject summaryObject)
		{
			if (summaryObject is DbIndex dbIndex && dbIndex.Unique)
			{
				return 1016;
			}
			return 1018;
		}
	}
}
