/*
 * Saves a snapshot file through a SnapshotObjectSourceConnection. It opens the file, gets an XML
 * writer, and emits a Snapshot root holding the snapshot info followed by a Repository element
 * with one serialized entry per object model. The per-type XML comes from an
 * ISnapshotObjectSerializer resolved from the IoC container on each save. Loading and the two-list
 * save are not supported and throw NotSupportedException.
 */
using Devart.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.Repository;
using Devart.Shell;

namespace Devart.SytaTor.Snapshot
{
	public sealed class SnapshotMapper : ISnapshotMapper, IObjectMapper
	{
		private readonly IIocContainer _container;
		private readonly SnapshotObjectSourceConnection _connection;

		public SnapshotMapper(IIocContainer container, IDbObjectSourceConnection connection)
		{
			Guard.ArgumentNotNull(connection, "connection");
			// Any other connection type makes this cast throw InvalidCastException.
			_connection = (SnapshotObjectSourceConnection)connection;
			_container = container;
		}

		private bool _useAsyncMode = false;

		public bool IsAsync
		{
			get
			{
				return _useAsyncMode;
			}
			set
			{
				_useAsyncMode = value;
			}
		}

		public void Save(string filePath, ISnapshotInfo info, IList<IDbObjectModel> objects)
		{
			Guard.ArgumentNotNullOrEmpty(filePath, "filePath");
			Guard.ArgumentNotNull(info, "info");
			Guard.ArgumentNotNull(objects, "objects");

			_connection.Open();
			try
			{
				var writer = _connection.CreateWriter();
				// Header comments are written only to uncompressed files.
				if (!_connection.Compress)
				{
					writer.WriteComment(" Devart (www.devart.example), snapshot file ");
					writer.WriteComment(" Modifying this generated file will probably render it invalid ");
				}
				writer.WriteStartElement("Snapshot");

				var serializer = _container.Resolve<ISnapshotObjectSerializer>();
				serializer.Write(info, writer);

				writer.WriteStartElement("Repository");
				foreach (var model in objects)
					serializer.Write(model, writer);
				writer.WriteEndElement();

				writer.WriteEndElement();
				// Flush pushes the buffered XML into the stream before finally closes the file.
				writer.Flush();
			}
			catch (Exception e)
			{
				// Errors from writing or serializing are wrapped in InvalidSnapshotException;
				// argument errors from the guards escape unwrapped because they run before the
				// try.
				throw new InvalidSnapshotException("An error occurred while saving the snapshot.", e);
			}
			finally
			{
				_connection.Close();
			}
		}

		public void Load(IList<IDbObjectModel> objects, params string[] properties)
		{
			throw new NotSupportedException();
        }

		void IObjectMapper.Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects)
		{
			throw new NotSupportedException();
		}
	}
}
