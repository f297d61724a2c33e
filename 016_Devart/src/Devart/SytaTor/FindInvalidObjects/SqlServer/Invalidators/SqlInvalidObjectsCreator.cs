/*
 * Turns the name parts and type string of an invalid object into an object model. With a schema
 * part present, it builds an object whose parent is a schema reference, which in turn points to a
 * database reference. Triggers are first looked up through a describer resolved from the
 * connection provider's container. Names without a schema part go to the base creator.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    internal class SqlInvalidObjectsCreator : DbObjectModelCreator
    {
        /// <summary>
        /// Resolved once per creator; its ModelsDescribed flag keeps Describe from running more
        /// than once for this instance.
        /// </summary>
        private readonly Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces.IDbObjectModelDescriber modelDescriber;

        public SqlInvalidObjectsCreator(IDataConnectionSupport connection)
            : base(connection)
        {
            IIocContainer container = ServiceManager.GetContainer(connection.Provider);
            this.modelDescriber = container.Resolve<Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces.IDbObjectModelDescriber>(connection);
        }

        public override IDbObjectModel GetDbObjectModel(NameValueCollection parts, string type)
        {
            // NameValueCollection.Get returns null for an absent key, so only schema-qualified
            // names take the path below.
            if (parts.Get(Devart.SytaTor.FindInvalidObjects.SqlServerFindInvalidObjectsConstants.NamePartSchema) == null)
            {
                return base.GetDbObjectModel(parts, type);
            }

            if (type == "Trigger")
            {
                if (!this.modelDescriber.ModelsDescribed)
                {
                    // Describe runs only while ModelsDescribed is false, so it uses the database
                    // of the first trigger that reaches this point.
                    this.modelDescriber.Describe(parts["database"]);
                }

                // Enumerating the collection yields its keys in insertion order, so parts
                // database=db, schema=dbo, object=trg produce "db.dbo.trg".
                string fullName = string.Join(
                    ".",
                    parts.Cast<string>().Select(i => parts[i]));
                IDbObjectModel model = this.modelDescriber.GetDbObjectModel(fullName);
                // A trigger the describer does not know falls through to the generic construction
                // below.
                if (model != null)
                {
                    return model;
                }
            }

            var objectName = new ObjectModelName(this.nameConverter) { Name = parts["object"] };
            var schemaName = new ObjectModelName(this.nameConverter) { Name = parts["schema"] };
            var databaseName = new ObjectModelName(this.nameConverter) { Name = parts["database"] };

            // This one reference is shared as the parent of both the schema reference and the
            // schema model.
            DbObjectReference databaseReference = new DbObjectReference
            {
                Type = DbObjectType.Database,
                Object = new DatabaseModel(databaseName, this.location)
            };

            DbObjectModel objectModel = this.CreateDbObjectModel(this.location, objectName, type);
            // The schema reference is created without an Object, so the schema model is attached
            // to it on the following lines.
            objectModel.Parent = new DbObjectReference
            {
                Type = DbObjectType.Schema,
                Parent = databaseReference
            };
            objectModel.Parent.Object = new DbObjectModel(schemaName, DbObjectType.Schema, this.location);
            objectModel.Parent.Object.Parent = databaseReference;

            return objectModel;
        }

        private DbObjectModel CreateDbObjectModel(ILocation location, ObjectModelName objectModel, string type)
        {
            // Unrecognised type strings fall to the default case and are mapped through
            // DbObjectType.FromString.
            switch (type)
            {
                case "Table":
                    return new SqlTableModel(objectModel, location);
                case "Trigger":
                    return new TriggerModel(objectModel, location);
                case "AggregateFunction":
                    return new SqlFunctionModel(objectModel, DbObjectType.Function, location)
                    {
                        FunctionType = Devart.SytaTor.DbObjectModels.SqlServer.FunctionType.Aggregate
                    };
                case "TableValuedFunction":
                    return new SqlFunctionModel(objectModel, DbObjectType.Function, location)
                    {
                        FunctionType = Devart.SytaTor.DbObjectModels.SqlServer.FunctionType.TableValued
                    };
                case "ScalarFunction":
                    return new SqlFunctionModel(objectModel, DbObjectType.Function, location)
                    {
                        FunctionType = Devart.SytaTor.DbObjectModels.SqlServer.FunctionType.Scalar
                    };
                default:
                    return new DbObjectModel(objectModel, DbObjectType.FromString(type), location);
            }
        }
    }
}
