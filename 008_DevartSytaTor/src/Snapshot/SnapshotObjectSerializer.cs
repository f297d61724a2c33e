using System.Collections.Generic;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Snapshot.TypeSerializers;
using Devart.Shell;
using System.Xml;

namespace Devart.SytaTor.Snapshot
{
	/// <summary>
	/// Maps runtime types to writers. A lookup walks base classes, so derived models and infos use
	/// the serializer of their registered base type.
	/// </summary>
	public class SnapshotObjectSerializer : ISnapshotObjectSerializer
	{
        private readonly SerializationContext _provider;
		public SnapshotObjectSerializer(IIocContainer container)
		{
			_provider = new SerializationContext();

			Register<SnapshotInfo>(new SnapshotInfoSerializer());
			Register<DbObjectModel>(new DbObjectModelSerializer());
			Register<DbObjectReference>(new DbObjectReferenceSerializer(container.Resolve<ISchemaObjectNameConverter>()));
			Register<byte[]>(new BytesSerializer());
			// A List<string> is written as List/Item elements without a Type attribute.
			Register<List<string>>(new EnumerableSerializer(false, "List", "Item"));
		}

        public void Write(ISnapshotInfo info, XmlWriter writer)
        {
			_provider.Write(writer, info);
        }

        public void Write(IDbObjectModel model, XmlWriter writer)
        {
			_provider.Write(writer, model);
        }

        protected void Register<T>(ITypeSerializer serializer)
        {
			_provider.Register<T>(serializer);
        }
	}
}
