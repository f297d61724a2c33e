/*
 * Adapts a data table to data-grid binding and to a DevExpress server-mode list, forwarding most
 * list operations to the list that the table exposes. The grid sends filter and sort requests
 * through Apply. These are rewritten so that grid property names become schema column names, and
 * Query later turns them into SQL text with WHERE and ORDER BY appended. While the wrapper is
 * active, Apply only marks a query as pending. The next read of Count, the indexer or the
 * enumerator then raises QueryChanged asynchronously so a subscriber can run the new Query.
 * Replacing the table or calling RefreshList rebinds the list, resets the grid and increments a
 * change counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using Devart.SytaTor.Data;
using Devart.SytaTor.LanguageService;
using Devart.SytaTor.LanguageService.Lexer;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.LanguageService;

namespace Devart.SytaTor
{
	public class DataTableGridWrapper : IListServer, IList, ICollection, IEnumerable, IListSource, IBindingList, ICancelAddNew, ITypedList
	{
		private IDbDataTable _dataTable;
		/// <summary>
		/// The table's bound list, taken from IListSource.GetList. The two cached casts below are
		/// refreshed together with it and cleared with it in ClearList.
		/// </summary>
		private IBindingList _list;
		private ICancelAddNew _cancelAddNew;
		private ITypedList _typedList;

		private CriteriaOperator _filterCriteria;
		/// <summary>
		/// Saved only when Apply changes the filter or sort while active. They are exposed as
		/// LastFilter and LastSort and cleared whenever the list is rebound to a new table or
		/// refreshed.
		/// </summary>
		private CriteriaOperator _prevFilterCriteria;
		/// <summary>
		/// Clone of the grid's filter whose property names CriteriaVisitor has rewritten to column
		/// names; GetWhereWord renders it as SQL.
		/// </summary>
		private CriteriaOperator _convertedFilterCriteria;

		private ICollection<ServerModeOrderDescriptor[]> _sortInfo;
		private ICollection<ServerModeOrderDescriptor[]> _prevSortInfo;
		private ICollection<ServerModeOrderDescriptor[]> _convertedSortInfo;

		private string _originalQuery;
		/// <summary>
		/// Passed to QueryChanged to tell whether a filter change came through Apply; CallOnQuery
		/// resets it after each call.
		/// </summary>
		private bool _isCalledApply;
		/// <summary>
		/// Set by Apply while active. Count, the indexer and GetEnumerator check it and raise the
		/// deferred QueryChanged on the first read.
		/// </summary>
		private bool _isWaitOnQueryCall;
		private bool _isActive;
		/// <summary>
		/// Incremented on each rebind, so a caller can compare two values of
		/// GetChangeQueryIteration to detect that the table or list was replaced in between.
		/// </summary>
		private int _changeQueryIteration;
		private IDataConnectionSupport _connectionSupport;

		public DataTableGridWrapper(IDbDataTable dataTable)
		{
			// Goes through the DataTable setter, which binds the list and raises a Reset on the
			// fresh instance.
			DataTable = dataTable;
		}

		public bool Active
		{
			get { return _isActive; }
			set
			{
				if (_isActive != value)
				{
					_isActive = value;
					if (_isActive)
					{
						// Runs only on a false-to-true change. It fires the query when a change is
						// pending or when the table has not been activated yet.
						if (_isWaitOnQueryCall || !DataTable.Active)
							CallOnQuery();
					}
				}
			}
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return _connectionSupport; }
			set { _connectionSupport = value; }
		}

		public CriteriaOperator LastFilter
		{
			get { return _prevFilterCriteria; }
		}

		public ICollection<ServerModeOrderDescriptor[]> LastSort
		{
			get { return _prevSortInfo; }
		}

		public string Query
		{
			get
			{
				string where = GetWhereWord();
				string orderBy = GetOrderByWord();

				// With no filter and no sort, the trimmed original text is returned unchanged.
				if (string.IsNullOrEmpty(where) && string.IsNullOrEmpty(orderBy))
					return OriginalQuery;
				var sb = new StringBuilder(OriginalQuery.Length + 28);
				// When a keyword follows FROM, the original query is wrapped as a derived table
				// named subquery so the WHERE and ORDER BY apply to its result. Otherwise they are
				// appended after a line break.
				if (IsPresentFromInsideQuery())
					sb.AppendFormat(CultureInfo.InvariantCulture, "SELECT * FROM ({0}\r\n) subquery", OriginalQuery);
				else
					sb.AppendLine(OriginalQuery);
				sb.Append(where);
				sb.Append(orderBy);
				return sb.ToString();
			}
		}

		public string OriginalQuery
		{
			get
			{
				// Cached on first use. The command text is trimmed of whitespace and then of
				// semicolons, so "SELECT 1;  " becomes "SELECT 1". An empty result is recomputed
				// on every read.
				if (string.IsNullOrEmpty(_originalQuery))
					_originalQuery = DataTable.SelectCommand.CommandText.Trim().Trim(';');
				return _originalQuery;
			}
		}

		internal IDbDataTable DataTable
		{
			get { return _dataTable; }
			set
			{
				// The same table with a list already bound needs nothing. The same table whose
				// list was cleared is only rebound, without the reset below.
				if (_dataTable == value && _list != null)
					return;
				ClearList();
				if (value != null)
				{
					_list = ((IListSource) value).GetList() as IBindingList;
					_cancelAddNew = _list as ICancelAddNew;
					_typedList = _list as ITypedList;
					_list.ListChanged += OnListChanged;
				}
				if (_dataTable == value)
					return;
				_dataTable = value;
				// Only a real table change tells the grid to reload, forgets the last filter and
				// sort, and bumps the change counter.
				OnListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
				_prevFilterCriteria = null;
				_prevSortInfo = null;
				_changeQueryIteration++;
			}
		}

		internal int GetChangeQueryIteration()
		{
			return _changeQueryIteration;
		}

		internal bool GetIsUnapplied()
		{
			// True while any filter or a non-empty sort is held, i.e. the query text differs from
			// OriginalQuery.
			return _filterCriteria != null || (_sortInfo != null && _sortInfo.Count > 0);
		}

		/// <summary>
		/// Tokenizes OriginalQuery with the provider's lexer. After the first FROM token, every
		/// later token is checked, and the method returns true as soon as one is a keyword in the
		/// provider's syntax schema. A query with no FROM, or with only non-keyword tokens after
		/// it, gives false. Both Query and Apply use this to decide whether the query is wrapped as
		/// a subquery.
		/// </summary>
		private bool IsPresentFromInsideQuery()
		{
			var tokenSourceProvider = ServiceManager.GetContainer(this.ConnectionSupport.Provider).Resolve<ITokenSourceProvider>();
			ISqlTokenSource tokenSource = tokenSourceProvider.GetTokens(this.OriginalQuery, false);
			var syntaxSchemaBase = ServiceManager.GetContainer(this.ConnectionSupport.Provider).Resolve<ISyntaxSchema>();
			int fromType = syntaxSchemaBase.GetTokenNumber("from", 0);
			IEnumerable<IToken> tokens = tokenSource.AsEnumerable();
			bool prevIsFrom = false;
			foreach (ICodeToken token in tokens)
			{
				if (prevIsFrom)
				{
					if (syntaxSchemaBase.IsKeyword(token.Type))
						return true;
					continue;
				}
				// Once a FROM is found this flag is never reset, so the rest of the tokens are
				// scanned.
				prevIsFrom = token.Type == fromType;
			}
			return false;
		}

		public event EventHandler<QueryChangedEventArgs> QueryChanged;

		public event EventHandler UpdatedSchemaTableNeeded;

		/// <summary>
		/// Same rebinding as the DataTable setter, but always resets and bumps the counter even
		/// when the table has not changed.
		/// </summary>
		internal void RefreshList()
		{
			ClearList();
			if (_dataTable != null)
			{
				_list = ((IListSource)_dataTable).GetList() as IBindingList;
				_cancelAddNew = _list as ICancelAddNew;
				_typedList = _list as ITypedList;
				_list.ListChanged += OnListChanged;
			}
			OnListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
			_prevFilterCriteria = null;
			_prevSortInfo = null;
			_changeQueryIteration++;
		}

		private void CallOnQuery()
		{
			// The pending flag is cleared even when inactive or unsubscribed, so a missed query is
			// not retried by later reads.
			_isWaitOnQueryCall = false;
			if (Active && QueryChanged != null)
			{
				// Raised through SyncInvoke.BeginInvoke rather than called directly, so the
				// handler does not run inside the Count or indexer read that triggered it.
				ServiceManager.SyncInvoke.BeginInvoke(QueryChanged, new object[] { this, new QueryChangedEventArgs(_isCalledApply) });
			}

			_isCalledApply = false;
		}

		/// <summary>
		/// Events from the inner list are re-raised with the inner list as sender; the wrapper's
		/// own resets pass the wrapper.
		/// </summary>
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (this.ListChanged != null)
				ListChanged(sender, e);
		}

		private string GetOrderByWord()
		{
			StringBuilder sb = null;
			if (_convertedSortInfo == null)
				return null;

			ISchemaObjectNameConverter nameConverter =
				ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();

			// All descriptor groups are flattened into one ORDER BY list. For example [[a], [b
			// desc]] gives " ORDER BY a, b DESC", with each expression text produced by the
			// language service.
			foreach (ServerModeOrderDescriptor[] descriptors in _convertedSortInfo)
			{
				foreach (ServerModeOrderDescriptor descriptor in descriptors)
				{
					if (sb == null)
						sb = new StringBuilder(" ORDER BY ");
					else
						sb.Append(", ");

					ILanguageService ls = ServiceManager.GetService<ILanguageService>();
					string sortExpression = ls.ConvertCriteriaToString(descriptor.SortExpression, false);
					sb.Append(sortExpression);
					if (descriptor.IsDesc)
						sb.Append(" DESC");
				}
			}
			return sb != null ? sb.ToString() : null;
		}

		private string GetWhereWord()
		{
			// The null check is on the grid's filter, while the SQL text comes from the converted
			// clone.
			if (_filterCriteria == null)
				return null;
			ILanguageService ls = ServiceManager.GetService<ILanguageService>();
			return " WHERE " + ls.ConvertCriteriaToString(_convertedFilterCriteria, false);
		}

		/// <summary>
		/// Unsubscribes before dropping the list, so a discarded list can no longer raise
		/// ListChanged through this wrapper.
		/// </summary>
		internal void ClearList()
		{
			if (_list != null)
			{
				_list.ListChanged -= OnListChanged;
				_list = null;
				_cancelAddNew = null;
				_typedList = null;
			}
		}

		#region IBindingList Members
		public int Add(object value)
		{
			return _list.Add(value);
		}

		public void Clear()
		{
			throw new NotImplementedException();
		}

		public bool Contains(object value)
		{
			return _list.Contains(value);
		}

		public int IndexOf(object value)
		{
			// Row views carry their own position, which avoids a linear search of the list.
			var dbDataRowView = value as IDbDataRowView;
			if (dbDataRowView != null)
			{
				return dbDataRowView.Index;
			}
			return _list.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			_list.Insert(index, value);
		}

		public bool IsFixedSize
		{
			get { return _list.IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return _list.IsReadOnly; }
		}

		public void Remove(object value)
		{
			_list.Remove(value);
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		public object this[int index]
		{
			get
			{
				// Reading a row is one of the triggers for a deferred query.
				if (_isWaitOnQueryCall)
					CallOnQuery();
				try
				{
					return _list[index];
				}
				catch(Exception ex)
				{
					// If reading fails while the connection is not open, the fetch is cancelled,
					// ignoring any error, and the row is read straight from Rows. Otherwise the
					// error goes to the shared handler and null is returned.
					if (_dataTable.SelectCommand.Connection != null &&
						DataTable.SelectCommand.Connection.State != ConnectionState.Open)
					{
						try
						{
							_dataTable.CancelFetch();
						}
						catch
						{
						}
						return _dataTable.Rows[index];
					}
					ServiceManager.HandleException(this, ex);
				}
				return null;
			}
			set { throw new NotImplementedException(); }
		}
		#endregion

		#region ICollection Members
		public void CopyTo(Array array, int index)
		{
			throw new NotImplementedException();
		}

		public int Count
		{
			get
			{
				if (_isWaitOnQueryCall)
					CallOnQuery();
				// Gives 0 when no list is bound, unlike most other members, which use the list
				// directly.
				return _list == null ? 0 : _list.Count;
			}
		}

		public bool IsSynchronized
		{
			get { return _list.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return _list.SyncRoot; }
		}
		#endregion

		#region IEnumerable Members
		public IEnumerator GetEnumerator()
		{
			if (_isWaitOnQueryCall)
				CallOnQuery();
			return _list.GetEnumerator();
		}
		#endregion

		#region IListSource Members
		public bool ContainsListCollection
		{
			get { return ((IListSource)_dataTable).ContainsListCollection; }
		}

		/// <summary>
		/// Returns the wrapper itself so the grid binds through it rather than through the inner
		/// list.
		/// </summary>
		public IList GetList()
		{
			return this;
		}
		#endregion

		#region IBindingList Members
		public void AddIndex(PropertyDescriptor property)
		{
			throw new NotImplementedException();
		}

		public object AddNew()
		{
			return _list.AddNew();
		}

		public bool AllowEdit
		{
			get { return _list.AllowEdit; }
		}

		public bool AllowNew
		{
			get { return _list.AllowNew; }
		}

		public bool AllowRemove
		{
			get { return _list.AllowRemove; }
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			throw new NotImplementedException();
		}

		public int Find(PropertyDescriptor property, object key)
		{
			throw new NotImplementedException();
		}

		public bool IsSorted
		{
			get { throw new NotImplementedException(); }
		}

		public event ListChangedEventHandler ListChanged;

		public void RemoveIndex(PropertyDescriptor property)
		{
			throw new NotImplementedException();
		}

		public void RemoveSort()
		{
			throw new NotImplementedException();
		}

		public ListSortDirection SortDirection
		{
			get { throw new NotImplementedException(); }
		}

		public PropertyDescriptor SortProperty
		{
			get { throw new NotImplementedException(); }
		}

		public bool SupportsChangeNotification
		{
			get { return false; }
		}

		public bool SupportsSearching
		{
			get { return true; }
		}

		public bool SupportsSorting
		{
			get { return true; }
		}
		#endregion

		#region ICancelAddNew Members
		public void CancelNew(int itemIndex)
		{
			_cancelAddNew.CancelNew(itemIndex);
		}

		public void EndNew(int itemIndex)
		{
			_cancelAddNew.EndNew(itemIndex);
		}
		#endregion

		#region ITypedList Members
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return _typedList.GetItemProperties(listAccessors);
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return _typedList.GetListName(listAccessors);
		}
		#endregion

		#region IListServer Members
		public void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo,
			int groupCount, ICollection<ServerModeSummaryDescriptor> groupSummaryInfo,
			ICollection<ServerModeSummaryDescriptor> totalSummaryInfo)
		{
			// ArrayChanged returns true when the two sort sets match, so this branch runs only
			// when the sort really changed.
			if (!ArrayChanged(_sortInfo, sortInfo))
			{
				if (_isActive)
				{
					_prevSortInfo = _sortInfo;
					_isWaitOnQueryCall = true;
				}
				_sortInfo = sortInfo;
				if (sortInfo == null)
					_convertedSortInfo = null;
				else
				{
					_convertedSortInfo = new List<ServerModeOrderDescriptor[]>(sortInfo.Count);
					foreach (ServerModeOrderDescriptor[] descriptors in sortInfo)
					{
						// Sort names are converted with column-property mode off, so each name is
						// matched against schema column names.
						IEnumerable<ServerModeOrderDescriptor> es =
							descriptors.Select(o =>
							new ServerModeOrderDescriptor(o.SortExpression.Accept<CriteriaOperator>(new CriteriaVisitor(_dataTable,
								_dataTable.GetInfo().Schema, false)), o.IsDesc));
						_convertedSortInfo.Add(es.ToArray());

					}
				}
			}
			if (_filterCriteria != filterCriteria)
			{
				if (_filterCriteria != null && filterCriteria != null)
				{
					// Two different filter objects with the same text count as unchanged, and
					// Apply returns at once.
					if (string.CompareOrdinal(_filterCriteria.ToString(), filterCriteria.ToString()) == 0)
						return;
				}

				if (_isActive)
				{
					_prevFilterCriteria = _filterCriteria;
					_isWaitOnQueryCall = true;
					_isCalledApply = true;
				}

				_filterCriteria = filterCriteria;
				if (_filterCriteria == null)
					_convertedFilterCriteria = null;
				else
				{
					// When the query is not wrapped, subscribers are asked to refresh the schema
					// table before it is used to map names.
					if (!IsPresentFromInsideQuery() && UpdatedSchemaTableNeeded != null)
						UpdatedSchemaTableNeeded(this, EventArgs.Empty);

					// Clone so the visitor's in-place renaming of operands does not alter the
					// grid's own filter.
					_convertedFilterCriteria = (CriteriaOperator)((ICloneable)filterCriteria).Clone();
					try
					{
						// If the query is not wrapped, base column names are used because the
						// WHERE goes straight onto the original FROM. If it is wrapped, the
						// subquery's column names are used.
						_convertedFilterCriteria = _convertedFilterCriteria.Accept<CriteriaOperator>(new CriteriaVisitor(_dataTable,
							_dataTable.GetInfo().Schema, !IsPresentFromInsideQuery()));

					}
					catch (ArgumentException aex)
					{
						// An unknown column drops the filter entirely and reports it with the
						// filter and sort text.
						_convertedFilterCriteria = null;
						_filterCriteria = null;
						ServiceManager.HandleException(this, new ArgumentException(GetUnSupportedString(filterCriteria, sortInfo), aex));
					}
				}
			}
			// Catches a filter that is held but has no converted form. It is reported and then
			// cleared.
			if (_convertedFilterCriteria == null && _filterCriteria != null)
			{
				ServiceManager.HandleException(this, new InvalidOperationException(GetUnSupportedString(_filterCriteria, sortInfo)));
				_filterCriteria = null;
			}
		}

		/// <summary>
		/// Despite its name, returns true when the sets are equal: both null, or the same count
		/// with every group of one having a group in two with the same text. For example [a],[b
		/// desc] and [b desc],[a] match.
		/// </summary>
		private bool ArrayChanged(ICollection<ServerModeOrderDescriptor[]> one, ICollection<ServerModeOrderDescriptor[]> two)
		{
			if (one == null)
				return two == null;
			if (two == null)
				return false;
			if (one.Count != two.Count)
				return false;
			return one.All(sort => two.Any(sort2 =>
				ServerModeOrderDescriptor.ToString(sort.ToArray()) == ServerModeOrderDescriptor.ToString(sort2.ToArray())));
		}

		private sealed class CriteriaVisitor : ClientCriteriaVisitorBase
		{
			readonly IDbDataTable _localTable;
			private readonly System.Data.DataTable _schema;
			private readonly bool _isColumnPropertyNames;

			public CriteriaVisitor(IDbDataTable localTable, System.Data.DataTable schema, bool isColumnPropertyNames)
			{
				_localTable = localTable;
				_schema = schema;
				_isColumnPropertyNames = isColumnPropertyNames;
			}

			/// <summary>
			/// Rewrites an operand's property name in place to the SQL column name. The mapping
			/// depends on the mode chosen in Apply.
			/// </summary>
			public override CriteriaOperator Visit(OperandProperty theOperand)
			{
				int index;
				for (int i = 0; i < _schema.Rows.Count; i++)
				{
					// Without column-property mode, a name that already matches a schema
					// ColumnName, ignoring case, is left as is.
					if (!_isColumnPropertyNames &&
						string.Compare(_schema.Rows[i][SchemaTableColumn.ColumnName] as string, theOperand.PropertyName,
						StringComparison.OrdinalIgnoreCase) == 0)
					{
						return base.Visit(theOperand);
					}
				}
				// The table column's position is used as a row index into the schema, so both must
				// list columns in the same order.
				index = _localTable.Columns.IndexOf(theOperand.PropertyName);
				if (index < 0)
				{
					ThrowException(theOperand);
				}
				else
				{
					// In column-property mode a non-empty BaseColumnName is preferred. Otherwise,
					// or when it is empty, ColumnName is used. A name that is still empty leaves
					// the operand unchanged.
					string name = _schema.Rows[index][SchemaTableColumn.BaseColumnName] as string;
					if (string.IsNullOrEmpty(name) || !_isColumnPropertyNames)
					{
						name = _schema.Rows[index][SchemaTableColumn.ColumnName] as string;
					}
					if (!string.IsNullOrEmpty(name))
					{
						theOperand.PropertyName = name;
					}
				}
				return base.Visit(theOperand);
			}

			/// <summary>
			/// Builds a message listing the table's columns and each schema row's name and base
			/// name, then throws ArgumentException, which Apply catches.
			/// </summary>
			private void ThrowException(OperandProperty theOperand)
			{
				var message = new StringBuilder().AppendFormat(CultureInfo.CurrentCulture,
					"Invalid column '{0}'. Available columns: ",
					theOperand.PropertyName);
				foreach (DataColumn column in _localTable.Columns)
				{
					message.AppendFormat(CultureInfo.CurrentCulture, "{0},", column.ColumnName);
				}
				message.AppendLine();
				message.Append("Schema table rows: ");
				for (int i = 0; i < _schema.Rows.Count; i++)
				{
					message.AppendFormat(CultureInfo.CurrentCulture, "Name='{0}' BaseName='{1}',", _schema.Rows[i][SchemaTableColumn.ColumnName], _schema.Rows[i][SchemaTableColumn.BaseColumnName]);
				}

				throw new ArgumentException(message.ToString());
			}
		}

		/// <summary>
		/// Sort expressions are appended one after another with no separator between them.
		/// </summary>
		private string GetUnSupportedString(CriteriaOperator filterCriteria,
			ICollection<ServerModeOrderDescriptor[]> sortInfo)
		{
			string message = "filter: " + (filterCriteria != null ?
				filterCriteria.ToString() : null) + " \r\n sort: ";
			if (sortInfo != null)
				foreach (ServerModeOrderDescriptor[] descriptors in sortInfo)
				{
					descriptors.ForEach(desc => message += desc.SortExpression.ToString());
				}

			return message;
		}

		public event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
		public int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop)
		{
			throw new NotImplementedException();
		}

		public IList GetAllFilteredAndSortedRows()
		{
			// Rows are only returned once fetching has finished; the result is a fresh ArrayList
			// filled from Rows.
			if (!_dataTable.IsFetchFinished)
				throw new InvalidOperationException();

			return new ArrayList(_dataTable.Rows);
		}

		public List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup)
		{
			throw new NotImplementedException();
		}

		public int GetRowIndexByKey(object key)
		{
			// Keys are the rows returned by GetRowKey. Any key that is not a DataRow yields 0.
			var row = key as DataRow;
			if (row != null)
				return _dataTable.Rows.IndexOf(row);
			return 0;
		}

		public object GetRowKey(int index)
		{
			// The key of a row is the item at that index, so a read here can also trigger a
			// pending query.
			return this[index];

		}

		public List<object> GetTotalSummary()
		{
			throw new NotImplementedException();
		}

		public object[] GetUniqueColumnValues(CriteriaOperator valuesExpression, int maxCount, CriteriaOperator filterExpression, bool ignoreAppliedFilter)
		{
			throw new NotImplementedException();
		}

		public event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;

		public int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
		{
			return 0;
		}

		public void Refresh()
		{
			throw new NotImplementedException();
		}

		private void RaiseExceptionThrown(Exception e)
		{
			if (ExceptionThrown != null)
				ExceptionThrown(this, new ServerModeExceptionThrownEventArgs(e));

		}

		private void RaiseInconsistencyDetected()
		{
			if (InconsistencyDetected != null)
			{
				InconsistencyDetected(this, new ServerModeInconsistencyDetectedEventArgs());
			}
		}

		public int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp)
		{
			throw new NotImplementedException();
		}

		public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, System.Threading.CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
