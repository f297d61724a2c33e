/*
 * Orders database objects so that each one comes after the objects it references, group by group.
 * SortByDependencies fills one entry dictionary per group that needs internal sorting, lets the
 * BuildDependencies override fill each entry's References (BuildTableDependencies does this from
 * foreign keys), then runs SortObjects per group in sortGroups order. When a group holds a cycle,
 * SortCircularReferences emits foreign-key-free clones and records the alter scripts in Appendices
 * and AppendixOwners. Both dictionaries are cleared at the start of every sort, and Abort makes
 * the running sort throw OperationCanceledException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Repository.Obsolete;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
	/// <summary>
	/// One node of the dependency graph: the object, the ids it references, and whether SortObjects
	/// has already emitted it.
	/// </summary>
	public class DependencySortEntry
	{
		public DependencySortEntry(IDependencySortProvider sortableObject)
		{
			this._sortProvider = sortableObject;
			this._references = new List<ObjectId>();
		}

		public IDependencySortProvider SortProvider
		{
			get { return this._sortProvider; }
		}

		public IList<ObjectId> References
		{
			get { return this._references; }
		}

		public bool Processed
		{
			get { return this._processed; }
			set { this._processed = value; }
		}

		private IDependencySortProvider _sortProvider;
		private List<ObjectId> _references;
		private bool _processed;
	}
	
	/// <summary>
	/// Groups are visited in sortGroups list order, so that order is the order of groups in the
	/// sorted output.
	/// </summary>
	public class SortGroup
	{
		public SortGroup(string name, bool needInternalSort)
		{
			this._name = name;
			this._needInternalSort = needInternalSort;
		}

		public string Name
		{
			get
			{
				return this._name;
			}
		}

		public bool NeedInternalSort
		{
			get
			{
				return this._needInternalSort;
			}
			set
			{
				this._needInternalSort = value;
			}
		}

		private string _name;
		private bool _needInternalSort;
	}

	/// <summary>
	/// Wraps a raw key so it can serve as a dictionary and SortedList key; equality and hashing
	/// delegate to the wrapped value.
	/// </summary>
	public class ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>
	{
		protected object val;
		
		public ObjectId(object val)
		{
			this.val = val;
		}

		public override bool Equals(object obj)
		{
			var id = obj as ObjectId;
			if (id != null)
				return this.Equals(id);

			// A bare value passed here is compared directly with the wrapped value, so an ObjectId
			// equals its own raw key.
			return val.Equals(obj);
		}

		public override int GetHashCode()
		{
			return val.GetHashCode();
		}

		public override string ToString()
		{
			return val.ToString();
		}

		public static bool operator ==(ObjectId op1, ObjectId op2)
		{
			if (Object.ReferenceEquals(op1, op2))
				return true;
			if (Object.ReferenceEquals(op1, null))
				return false;

			return op1.Equals(op2);
		}

		public static bool operator !=(ObjectId op1, ObjectId op2)
		{
			return !(op1 == op2);
		}
		
		public bool Equals(ObjectId other)
		{
			if (Object.ReferenceEquals(other, null))
				return false;

			return this.val.Equals(other.val);
		}

		public int CompareTo(ObjectId other)
		{
			// Throws if the wrapped value is not IComparable; SortObjects needs this because it
			// keys a SortedList by ObjectId.
			return ((IComparable)this.val).CompareTo(other.val);
		}
	}
	
	public abstract class DependencySorter : IDependencySorter
	{
		protected DependencySorter(IIocContainer container, IOptionGroup options)
		{
			this.options = options;
			this._container = container;
			_appendices = new Dictionary<IDependencySortProvider, IList<IObjectInfo>>();
			_appendixOwners = new Dictionary<IObjectInfo, IDependencySortProvider>();
		}

		public IDictionary<IDependencySortProvider,IList<IObjectInfo>> Appendices
		{
			get { return this._appendices; }
		}

		public IDictionary<IObjectInfo, IDependencySortProvider> AppendixOwners
		{
			get { return this._appendixOwners; }
		}

		public IOptionGroup Options
		{
			get
			{
				return this.options;
			}

			set
			{
				this.options = value;
			}
		}

		public virtual IDbDeclarationRepository Repository
		{
			get
			{
				return this._repository;
			}

			set
			{
				this._repository = value;
			}
		}

		protected ISchemaObjectNameConverter NameConverter
		{
			get
			{
				// Resolved lazily from the container on first use and then cached.
				if (this._nameConverter == null) this._nameConverter = this._container.Resolve<ISchemaObjectNameConverter>();
				return this._nameConverter;
			}
		}

		public abstract string GetSortGroupName(string type);
		
		/// <summary>
		/// Stops sorting
		/// </summary>
		public virtual void Abort()
		{
			this.cancelRequested = true;
		}

		/// <summary>
		/// Sorts the objects by dependencies
		/// </summary>
		/// <param name="objectsByTypes"></param>
		/// <returns>List of objects that are sorted by dependencies</returns>
		public virtual List<IDependencySortProvider> SortByDependencies(IDictionary<string, IList<IDependencySortProvider>> objectsByTypes)
		{
			// Resets per-run state so a previous Abort or earlier appendices do not leak into this
			// run.
			this.cancelRequested = false;
			this._appendices.Clear();
			this._appendixOwners.Clear();
			// Only groups that need internal sorting and are present in the input get a
			// dictionary; the second loop uses this to skip other groups.
			Dictionary<string, IDictionary<ObjectId, DependencySortEntry>> allObjectsByGroup = new Dictionary<string, IDictionary<ObjectId, DependencySortEntry>>();
			// Despite the name, this becomes the whole result: objects with no SortEntity come
			// first, then each group's output in sortGroups order. Groups absent from sortGroups
			// are not returned.
			List<IDependencySortProvider> unsortedObjects = new List<IDependencySortProvider>();
			// create structures
			foreach (SortGroup group in sortGroups)
			{
				if (!group.NeedInternalSort) continue;
				if (!objectsByTypes.ContainsKey(group.Name)) continue;

				allObjectsByGroup[group.Name] = new Dictionary<ObjectId, DependencySortEntry>();
			}

			foreach (KeyValuePair<string, IList<IDependencySortProvider>> pair in objectsByTypes)
			{
				string group = pair.Key;
				if (!allObjectsByGroup.ContainsKey(group)) continue;

				if (this.cancelRequested)
					throw new OperationCanceledException();

				foreach (IDependencySortProvider o in objectsByTypes[group])
				{
					if (o.SortEntity == null)
					{
						unsortedObjects.Add(o);
						continue;
					}

					// Add throws if two objects in one group produce the same id.
					allObjectsByGroup[group].Add(this.GetObjectId(o), new DependencySortEntry(o));

					if (this.cancelRequested)
						throw new OperationCanceledException();
				}

				this.BuildDependencies(allObjectsByGroup[group], group);
			}

			// sort objects
			foreach (SortGroup group in sortGroups)
			{
				if (!objectsByTypes.ContainsKey(group.Name)) continue;

				if (group.NeedInternalSort)
				{
					// For example, with groups tables (sorted) then views (not sorted), the output
					// is ordered tables followed by views in input order.
					unsortedObjects.AddRange(this.SortObjects(allObjectsByGroup[group.Name]));
				}
				else
				{
					unsortedObjects.AddRange(objectsByTypes[group.Name]);
				}
			}

			return unsortedObjects;
		}

		/// <summary>
		/// Builds the table dependencies.
		/// </summary>
		/// <param name="tables">The tables.</param>
		protected void BuildTableDependencies(IDictionary<ObjectId, DependencySortEntry> tables)
		{
			if (tables == null || tables.Count == 0) return;

			foreach (DependencySortEntry entry in tables.Values)
			{
				if (this.cancelRequested)
					throw new OperationCanceledException();

				// Every entry here must wrap an IDbTable, or the cast throws.
				var constraints = ((IDbTable) entry.SortProvider.SortEntity).Constraints;
				foreach (object c in constraints)
				{
                    IDbForeignKey fk = c as IDbForeignKey;
				    if(fk != null)
				    {
                        // Only name and owner are matched; the referenced database is passed as
                        // the owner. An unmatched table yields ObjectId(-1), which SortObjects
                        // ignores because no entry has that key.
                        ObjectId referencedTableId = this.FindTableId(fk.ReferencedTableName, fk.ReferencedTableSchema, fk.ReferencedTableDatabase, tables);
                        entry.References.Add(referencedTableId);
				    }
				}
				
			}

		}

		/// <summary>
		/// Finds the table by its identifier.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="tableSchema">The table schema.</param>
		/// <param name="tableOwner">The table owner.</param>
		/// <param name="tables">The tables.</param>
		/// <param name="notFoundObjectId"></param>
		/// <returns></returns>
		protected virtual ObjectId FindTableId(string tableName, string tableSchema, string tableOwner, IDictionary<ObjectId, DependencySortEntry> tables, ObjectId notFoundObjectId = null)
		{
            foreach (DependencySortEntry entry in tables.Values)
            {
                if (this.cancelRequested)
                    throw new OperationCanceledException();

                // Both comparisons must return 0 under the name converter's rules for the table to
                // match.
                if (this.NameConverter.Compare(entry.SortProvider.SortEntity.Name, tableName, ValidateOptions.All) == 0 &&
                    this.NameConverter.Compare(entry.SortProvider.SortEntity.Owner, tableOwner, ValidateOptions.All) == 0)
                {
                    // found
                    return this.GetObjectId(entry.SortProvider.SortEntity);
                }
            }

			  return notFoundObjectId ?? new ObjectId(-1);
		}
		
		private IList<IDependencySortProvider> SortObjects(IDictionary<ObjectId, DependencySortEntry> objects)
		{
			List<IDependencySortProvider> tablesInSortOrder = new List<IDependencySortProvider>();
			SortedList<ObjectId, IDependencySortProvider> result = new SortedList<ObjectId, IDependencySortProvider>();
			// Each pass emits every object whose in-group references are all already processed;
			// for A references B and B references nothing, pass one emits B and pass two emits A.
			while (tablesInSortOrder.Count < objects.Count)
			{
				bool processed = false;
				foreach (var p in objects)
				{
					DependencySortEntry entry = p.Value;
					if (!entry.Processed)
					{
						bool valid = true;
						foreach (ObjectId r in entry.References)
						{
							// A self-reference never blocks an object.
							if (r != p.Key)
							if (objects.ContainsKey(r) && !objects[r].Processed)
							{
								valid = false;
								break;
							}
						}

						if (valid)
						{
							// The id computed here is later used to index objects, so it must
							// equal the key the entry was stored under.
							result.Add(this.GetObjectId(entry.SortProvider.SortEntity), entry.SortProvider);
							processed = true;
						}
					}
				}

				// Objects freed in the same pass are ordered by full name so output is
				// deterministic.
				tablesInSortOrder.AddRange(result.Values.OrderBy(o=> o.SortEntity.FullName));

				foreach (ObjectId key in result.Keys)
				{
					objects[key].Processed = true;
				}

				result.Clear();

				// No progress means the rest form or depend on a cycle; they are handed over in
				// full-name order and sorting ends.
				if (!processed)
				{
					List<IDependencySortProvider> notProcessed = new List<IDependencySortProvider>();
					foreach (DependencySortEntry entry in objects.Values.OrderBy(o=> o.SortProvider.SortEntity.FullName))
					{
						if (!entry.Processed)
						{
							notProcessed.Add(entry.SortProvider);
						}
					}

					tablesInSortOrder.AddRange(this.SortCircularReferences(notProcessed));
					break;
				}
			}

			return tablesInSortOrder;
		}

		private IList<IDependencySortProvider> SortCircularReferences(IList<IDependencySortProvider> notSortedTables)
		{
			var result = new List<IDependencySortProvider>();
			var appendices = new List<IObjectInfo>();
			foreach (IDependencySortProvider originalTable in notSortedTables)
			{
				// The provider must implement ICloneable; the clone is altered, not the original.
				IDependencySortProvider tableToSort = ((ICloneable) originalTable).Clone() as IDependencySortProvider;

				IDbObject originalTableObject = originalTable.SortEntity;
				var tableObjToSort = tableToSort.SortEntity as DbTable;
				// Objects whose entity is not a DbTable produce no output here and are dropped
				// from the group's result.
				if (tableObjToSort != null) // remove all foreign keys
				{
					for (int i = 0; i < tableObjToSort.Constraints.Count;)
					{
                        if (tableObjToSort.Constraints[i] is DbForeignKey)
						{
							tableObjToSort.Constraints.RemoveAt(i);
						}
                        else
                            i++;

					}

					// The alter text is produced by the original table against its stripped clone,
					// and is kept as an appendix instead of being emitted inline.
					string sqlWithoutFk = originalTableObject.GetAlterText(tableObjToSort, this.options);
					result.Add(tableToSort);

					var appendInfo = new ObjectInfo(originalTableObject.Owner, originalTableObject.ObjectType, originalTableObject.SchemaName, originalTableObject.Name, sqlWithoutFk);
					appendices.Add(appendInfo);
					// Maps each appendix back to the clone it belongs to.
					this._appendixOwners[appendInfo] = tableToSort;

				}
			}

			if (result.Count > 0)
			{
				// All appendices of this cycle hang on the last emitted clone, so they come after
				// every table in the cycle exists.
				this._appendices.Add(result[result.Count-1], appendices);
			}
			
			return result;
		}

		/// <summary>
		/// Default adds no references, so without an override a group is ordered only by full name
		/// in a single pass.
		/// </summary>
		protected virtual void BuildDependencies(IDictionary<ObjectId, DependencySortEntry> objects, string group)
		{
		}

		protected abstract ObjectId GetObjectId(IDependencySortProvider sortableObject);

		protected List<SortGroup> sortGroups = new List<SortGroup>();
		protected bool cancelRequested;
		protected IOptionGroup options;
		private IDictionary<IDependencySortProvider, IList<IObjectInfo>> _appendices;
		private IDictionary<IObjectInfo, IDependencySortProvider> _appendixOwners;

		private ISchemaObjectNameConverter _nameConverter;
		private IIocContainer _container;
		private IDbDeclarationRepository _repository;
	}
}
