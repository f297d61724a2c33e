namespace Devart.SytaTor.DbObjectControllers
{
	/// <summary>
	/// Contains info about database object.
	/// </summary>
	public struct ObjectInfo : IObjectInfo
	{
		// Fields
		private string owner;
		private string objectType;
		private string schema;
		private string name;
		private string ddl;


		// Methods
		/// <summary>
		/// Initializes an instance of the <see cref="ObjectInfo"/> struct with the specified owner, object type, schema, name and DDL.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="objectType"></param>
		/// <param name="schema"></param>
		/// <param name="name"></param>
		/// <param name="ddl"></param>
		public ObjectInfo(string owner, string objectType, string schema, string name, string ddl)
		{
			this.owner = owner;
			this.objectType = objectType;
			this.schema = schema;
			this.name = name;
			this.ddl = ddl;
			// Zero means the hash is not computed yet; a struct must assign every field in its
			// constructor.
			this.hashCode = 0;
		}

		// Properties
		/// <summary>
		/// Gets the object owner.
		/// </summary>
		public string Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the object type.
		/// </summary>
		public string ObjectType
		{
			get { return this.objectType; }
		}

		/// <summary>
		/// Gets the object schema.
		/// </summary>
		public string Schema
		{
			get { return this.schema; }
		}

		/// <summary>
		/// Gets the object name.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets and sets the object DDL.
		/// </summary>
		public string Ddl
		{
			get { return this.ddl; }
			set { this.ddl = value; }
		}
		
		private int hashCode;

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			// Computed lazily and cached in this copy only. A key whose real hash is zero is
			// recomputed each time. The fields are concatenated without separators, so "ab"+"c"
			// and "a"+"bc" hash alike. Ddl is not part of the hash.
			if (this.hashCode == 0)
				this.hashCode = (this.Owner + this.ObjectType + this.Schema + this.Name).GetHashCode();
			return this.hashCode;
		}

		/// <summary>
		/// Determines whether the specified object describes the same database object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ObjectInfo))
				return false;
			ObjectInfo other = (ObjectInfo)obj;
			return string.Equals(this.Owner, other.Owner)
				&& string.Equals(this.ObjectType, other.ObjectType)
				&& string.Equals(this.Schema, other.Schema)
				&& string.Equals(this.Name, other.Name);
		}
	}
}
