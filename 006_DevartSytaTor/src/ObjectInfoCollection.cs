using System.Text;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjectControllers;

namespace Devart.SytaTor
{
	/// <summary>
	/// Represents a collection of IObjectInfo objects.
	/// </summary>
	/// <seealso cref="IDdlCollection"/>
	/// <seealso cref="IObjectInfo"/>
	class ObjectInfoCollection : List<ObjectInfo>, IDdlCollection
	{
		// Methods
		/// <summary>
		/// Initializes a new instance of an ObjectInfoCollection class.
		/// </summary>
		public ObjectInfoCollection()
		{
		}

		// Properties

		/// <summary>
		/// Gets the object DDL at the specified index in this list.
		/// </summary>
		public new string this[int index]
		{
			// The indexer hides List's and returns only the DDL; cast to the base to reach the
			// ObjectInfo.
			get { return base[index].Ddl; }
		}

		/// <summary>
		/// Gets this DDL list as a single script.
		/// </summary>
		public string Script
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				for (int ii = 0; ii < this.Count; ii++)
				{
					// Scripts are separated by one blank line, and there is no trailing newline
					// after the last one.
					if (ii < this.Count - 1)
						builder.AppendLine(base[ii].Ddl).AppendLine();
					else
						builder.Append(base[ii].Ddl);
				}
				return builder.ToString();
			}
		}


		// Methods
		public void GetObjectInfo(int index, out string owner, out string objectType, out string schema, out string name)
		{
			ObjectInfo objectInfo = base[index];
			owner = objectInfo.Owner;
			objectType = objectInfo.ObjectType;
			schema = objectInfo.Schema;
			name = objectInfo.Name;
		}

		public string GetObjectDdl(string owner, string objectType, string schema, string name)
		{
			foreach (ObjectInfo objectInfo in this)
			{
				// Linear search with case-sensitive ordinal matching; if there are duplicates the
				// first one wins.
				if (objectInfo.Owner == owner && objectInfo.ObjectType == objectType && objectInfo.Schema == schema && objectInfo.Name == name)
					return objectInfo.Ddl;
			}
			// A missing object throws instead of returning null.
			throw new NotExistedException(name);
		}

		public void AddObject(string owner, string objectType, string schema, string name, string ddl)
		{
			this.Add(new ObjectInfo(owner, objectType, schema, name, ddl));
		}
	}

}
