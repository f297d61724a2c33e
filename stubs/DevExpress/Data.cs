// Stand-in for DevExpress WinForms (not served): DevExpress.Data, DevExpress.Data.Filtering and
// DevExpress.Data.Mask, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data
{
  public enum ColumnSortOrder { None, Ascending, Descending }
  public enum UnboundColumnType { Bound, Integer, DateTime, String, Boolean, Object }

  public class SelectionChangedEventArgs : EventArgs
  {
    public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -1) { }
    public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
    public CollectionChangeAction Action { get; }
    public int ControllerRow { get; }
  }

  public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

  /// <summary>A column of the list source as the data controller sees it.</summary>
  public class DataColumnInfo
  {
    public DataColumnInfo(PropertyDescriptor descriptor, int index) { PropertyDescriptor = descriptor; Index = index; }
    public PropertyDescriptor PropertyDescriptor { get; }
    public int Index { get; }
    public string Name => PropertyDescriptor.Name;
    public string Caption => PropertyDescriptor.DisplayName;
    public Type Type => PropertyDescriptor.PropertyType;
    public bool ReadOnly => PropertyDescriptor.IsReadOnly;
  }

  public class DataColumnInfoCollection : List<DataColumnInfo>
  {
    public DataColumnInfo this[string name] => this.FirstOrDefault(c => c.Name == name);
  }

  public class GroupRowInfo
  {
    public int Handle { get; set; }
    public int Level { get; set; }
  }

  public class GroupRowInfoCollection : List<GroupRowInfo> { }

  /// <summary>The list-source rows that pass the filter, in display order.</summary>
  public class VisibleListSourceRowCollection
  {
    private readonly List<int> rows = new List<int>();
    public int VisibleRowCount => rows.Count;
    public int GetListSourceRow(int visibleIndex) => rows[visibleIndex];
    public int GetVisibleIndex(int listSourceRow) => rows.IndexOf(listSourceRow);
    internal void Reset(IEnumerable<int> items) { rows.Clear(); rows.AddRange(items); }
  }

  public partial class DataControllerFilterHelper
  {
    public VisibleListSourceRowCollection VisibleListSourceRows { get; } = new VisibleListSourceRowCollection();
  }

  public class DataControllerHelper
  {
    private readonly DataController controller;
    internal DataControllerHelper(DataController controller) { this.controller = controller; }
    public object GetRowValue(int listSourceRow, DataColumnInfo column) => controller.GetListSourceRowValue(listSourceRow, column.Name);
  }

  /// <summary>Supplies display text to the data controller when a column sorts by text.</summary>
  public interface IDataControllerSort
  {
    bool RequireDisplayText(DataColumnInfo column);
    string GetDisplayText(int listSourceRow, DataColumnInfo column, object value, string columnName);
  }

  public class ValueComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      if (x == null || x is DBNull) return y == null || y is DBNull ? 0 : -1;
      if (y == null || y is DBNull) return 1;
      if (x is IComparable c && x.GetType() == y.GetType()) return c.CompareTo(y);
      return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
    }
  }

  /// <summary>
  /// Rows of a list source (IList, IListSource or DataTable) with filtering and sorting. A row handle is the
  /// index of a visible row.
  /// </summary>
  public partial class DataController
  {
    private object dataSource;
    private IList list;
    private PropertyDescriptorCollection properties;
    private int lockUpdate;

    public DataController()
    {
      Helper = new DataControllerHelper(this);
    }

    public event EventHandler VisibleRowCountChanged;
    public event ListChangedEventHandler ListChanged;

    public const int InvalidRow = int.MinValue + 1;

    public DataColumnInfoCollection Columns { get; } = new DataColumnInfoCollection();
    /// <summary>
    /// GroupInfo is never filled and RefreshData makes no group rows, so every handle here is a
    /// data row; the library gives group rows negative handles.
    /// </summary>
    public GroupRowInfoCollection GroupInfo { get; } = new GroupRowInfoCollection();
    public DataControllerFilterHelper FilterHelper { get; } = new DataControllerFilterHelper();
    public DataControllerHelper Helper { get; }
    public IDataControllerSort SortClient { get; set; }
    public ValueComparer ValueComparer { get; } = new ValueComparer();
    public Filtering.CriteriaOperator FilterCriteria { get; set; }
    public List<KeyValuePair<string, ColumnSortOrder>> SortInfo { get; } = new List<KeyValuePair<string, ColumnSortOrder>>();
    public int LockUpdate => lockUpdate;
    public bool IsReady => list != null;
    public int ListSourceRowCount => list?.Count ?? 0;
    public int VisibleListSourceRowCount => FilterHelper.VisibleListSourceRows.VisibleRowCount;
    public int VisibleRowCount => VisibleListSourceRowCount;

    public object DataSource
    {
      get => dataSource;
      set
      {
        if (list is IBindingList old) old.ListChanged -= OnListChanged;
        dataSource = value;
        list = value == null ? null : System.Windows.Forms.ListBindingHelper.GetList(value, null) as IList;
        if (list is IBindingList bl) bl.ListChanged += OnListChanged;
        properties = list == null ? null : System.Windows.Forms.ListBindingHelper.GetListItemProperties(list);
        Columns.Clear();
        if (properties != null)
          for (int i = 0; i < properties.Count; i++) Columns.Add(new DataColumnInfo(properties[i], i));
        RefreshData();
      }
    }

    private void OnListChanged(object sender, ListChangedEventArgs e)
    {
      if (lockUpdate == 0) RefreshData();
      OnDataController_ListChanged(e);
    }

    protected virtual void OnDataController_ListChanged(ListChangedEventArgs e) => ListChanged?.Invoke(this, e);

    public bool IsColumnValid(int column) => column >= 0 && column < Columns.Count;

    public int GetVisibleListSourceRowCount(VisibleListSourceRowCollection rows) => rows.VisibleRowCount;

    public void BeginUpdate() => lockUpdate++;

    public void EndUpdate()
    {
      if (lockUpdate > 0 && --lockUpdate == 0) RefreshData();
    }

    public void CancelUpdate()
    {
      if (lockUpdate > 0) lockUpdate--;
    }

    /// <summary>Rebuilds the visible rows: rows that fit the filter, ordered by the sort columns.</summary>
    public void RefreshData()
    {
      int before = VisibleListSourceRowCount;
      IEnumerable<int> rows = Enumerable.Range(0, ListSourceRowCount);
      if (!ReferenceEquals(FilterCriteria, null))
        rows = rows.Where(r => FilterCriteria.Fit(name => GetListSourceRowValue(r, name)));
      IOrderedEnumerable<int> ordered = null;
      foreach (KeyValuePair<string, ColumnSortOrder> sort in SortInfo)
      {
        if (sort.Value == ColumnSortOrder.None) continue;
        string name = sort.Key;
        Func<int, object> key = r => GetListSourceRowValue(r, name);
        bool desc = sort.Value == ColumnSortOrder.Descending;
        ordered = ordered == null
          ? (desc ? rows.OrderByDescending(key, new ObjectComparer(ValueComparer)) : rows.OrderBy(key, new ObjectComparer(ValueComparer)))
          : (desc ? ordered.ThenByDescending(key, new ObjectComparer(ValueComparer)) : ordered.ThenBy(key, new ObjectComparer(ValueComparer)));
      }
      FilterHelper.VisibleListSourceRows.Reset((ordered ?? rows).ToList());
      if (before != VisibleListSourceRowCount) VisibleRowCountChanged?.Invoke(this, EventArgs.Empty);
    }

    private sealed class ObjectComparer : IComparer<object>
    {
      private readonly IComparer inner;
      public ObjectComparer(IComparer inner) { this.inner = inner; }
      public int Compare(object x, object y) => inner.Compare(x, y);
    }

    public bool IsValidControllerRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < VisibleListSourceRowCount;

    public int GetListSourceRowIndex(int rowHandle) =>
      IsValidControllerRowHandle(rowHandle) ? FilterHelper.VisibleListSourceRows.GetListSourceRow(rowHandle) : InvalidRow;

    public int GetControllerRow(int listSourceRow) => FilterHelper.VisibleListSourceRows.GetVisibleIndex(listSourceRow);

    public object GetRow(int rowHandle)
    {
      int index = GetListSourceRowIndex(rowHandle);
      return index == InvalidRow ? null : list[index];
    }

    public object GetListSourceRowValue(int listSourceRow, string fieldName)
    {
      if (list == null || listSourceRow < 0 || listSourceRow >= list.Count || properties == null) return null;
      PropertyDescriptor pd = properties.Find(fieldName, true);
      return pd?.GetValue(list[listSourceRow]);
    }

    public object GetRowValue(int rowHandle, string fieldName)
    {
      int index = GetListSourceRowIndex(rowHandle);
      return index == InvalidRow ? null : GetListSourceRowValue(index, fieldName);
    }

    public void SetRowValue(int rowHandle, string fieldName, object value)
    {
      int index = GetListSourceRowIndex(rowHandle);
      PropertyDescriptor pd = properties?.Find(fieldName, true);
      if (index == InvalidRow || pd == null) return;
      pd.SetValue(list[index], value);
    }

    public Type GetColumnType(string fieldName) => properties?.Find(fieldName, true)?.PropertyType;
  }
}

namespace DevExpress.Data.Filtering
{
  public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, Like, GreaterOrEqual }
  /// <summary>
  /// Only the functions listed exist here; the library's FunctionOperatorType has many more, such
  /// as Iif, IsNull, Len and Substring.
  /// </summary>
  public enum FunctionOperatorType
  {
    Contains, StartsWith, EndsWith, IsNullOrEmpty, Upper, Lower,
    LocalDateTimeThisYear, LocalDateTimeThisMonth, LocalDateTimeLastWeek, LocalDateTimeThisWeek, LocalDateTimeYesterday,
    LocalDateTimeToday, LocalDateTimeNow, LocalDateTimeTomorrow, LocalDateTimeDayAfterTomorrow, LocalDateTimeNextWeek,
    LocalDateTimeTwoWeeksAway, LocalDateTimeNextMonth, LocalDateTimeNextYear,
    IsOutlookIntervalBeyondThisYear, IsOutlookIntervalLaterThisYear, IsOutlookIntervalLaterThisMonth, IsOutlookIntervalNextWeek,
    IsOutlookIntervalLaterThisWeek, IsOutlookIntervalTomorrow, IsOutlookIntervalToday, IsOutlookIntervalYesterday,
    IsOutlookIntervalEarlierThisWeek, IsOutlookIntervalLastWeek, IsOutlookIntervalEarlierThisMonth, IsOutlookIntervalEarlierThisYear,
    IsOutlookIntervalPriorThisYear
  }
  public enum GroupOperatorType { And, Or }

  /// <summary>A filter expression that tests a row through a value getter.</summary>
  public abstract partial class CriteriaOperator
  {
    /// <summary>
    /// The library's CriteriaOperator can also parse criteria text with Parse; this stub has no
    /// parser, so criteria can only be built from the operator classes.
    /// </summary>
    internal abstract object Evaluate(Func<string, object> getValue);

    public bool Fit(Func<string, object> getValue) => Evaluate(getValue) is bool b && b;

    public static string ToString(CriteriaOperator criteria) => ReferenceEquals(criteria, null) ? string.Empty : criteria.ToString();

  }

  public partial class OperandValue : CriteriaOperator
  {
    public OperandValue() { }
    public OperandValue(object value) { Value = value; }
    public object Value { get; set; }
    internal override object Evaluate(Func<string, object> getValue) => Value;
    /// <summary>
    /// Non-string values print through Convert.ToString, so a DateTime is not wrapped in the #
    /// marks that the library's criteria text uses.
    /// </summary>
    public override string ToString() => Value is string s ? "'" + s.Replace("'", "''") + "'" : Convert.ToString(Value, CultureInfo.InvariantCulture);
  }

  public partial class OperandProperty : CriteriaOperator
  {
    public OperandProperty() { }
    public OperandProperty(string propertyName) { PropertyName = propertyName; }
    public string PropertyName { get; set; }
    internal override object Evaluate(Func<string, object> getValue) => getValue(PropertyName);
    public override string ToString() => "[" + PropertyName + "]";
  }

  public partial class BinaryOperator : CriteriaOperator
  {
    public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
    public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
    public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }

    public CriteriaOperator LeftOperand { get; set; }
    public CriteriaOperator RightOperand { get; set; }
    public BinaryOperatorType OperatorType { get; set; }

    internal override object Evaluate(Func<string, object> getValue)
    {
      object l = LeftOperand.Evaluate(getValue), r = RightOperand.Evaluate(getValue);
      if (OperatorType == BinaryOperatorType.Like)
      {
        if (l == null || r == null) return false;
        string pattern = "^" + Regex.Escape(r.ToString()).Replace("%", ".*").Replace("_", ".") + "$";
        return Regex.IsMatch(l.ToString(), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
      }
      int c = new ValueComparer().Compare(l, r);
      switch (OperatorType)
      {
        case BinaryOperatorType.Equal: return c == 0;
        case BinaryOperatorType.NotEqual: return c != 0;
        case BinaryOperatorType.Greater: return c > 0;
        case BinaryOperatorType.Less: return c < 0;
        case BinaryOperatorType.LessOrEqual: return c <= 0;
        default: return c >= 0;
      }
    }

    public override string ToString()
    {
      string op = OperatorType == BinaryOperatorType.Like ? " Like " : OperatorType == BinaryOperatorType.Equal ? " = " : OperatorType == BinaryOperatorType.NotEqual ? " <> " :
        OperatorType == BinaryOperatorType.Greater ? " > " : OperatorType == BinaryOperatorType.Less ? " < " : OperatorType == BinaryOperatorType.LessOrEqual ? " <= " : " >= ";
      return LeftOperand + op + RightOperand;
    }
  }

  public partial class FunctionOperator : CriteriaOperator
  {
    public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = new CriteriaOperatorCollection(operands); }
    public FunctionOperatorType OperatorType { get; }
    public CriteriaOperatorCollection Operands { get; }

    internal override object Evaluate(Func<string, object> getValue)
    {
      string a = Convert.ToString(Operands.Count > 0 ? Operands[0].Evaluate(getValue) : null, CultureInfo.CurrentCulture) ?? string.Empty;
      string b = Convert.ToString(Operands.Count > 1 ? Operands[1].Evaluate(getValue) : null, CultureInfo.CurrentCulture) ?? string.Empty;
      switch (OperatorType)
      {
        case FunctionOperatorType.Contains: return a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) >= 0;
        case FunctionOperatorType.StartsWith: return a.StartsWith(b, StringComparison.CurrentCultureIgnoreCase);
        case FunctionOperatorType.EndsWith: return a.EndsWith(b, StringComparison.CurrentCultureIgnoreCase);
        case FunctionOperatorType.IsNullOrEmpty: return a.Length == 0;
        case FunctionOperatorType.Upper: return a.ToUpper();
        case FunctionOperatorType.Lower: return a.ToLower();
        // Date functions throw here, while the library evaluates the LocalDateTime and
        // IsOutlookInterval functions against the current date.
        default: throw new NotSupportedException(OperatorType + " is not evaluated (the data editor converts date functions to date ranges first).");
      }
    }

    public override string ToString() => OperatorType + "(" + string.Join(", ", Operands.Select(o => o.ToString())) + ")";
  }

  public partial class GroupOperator : CriteriaOperator
  {
    public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = new CriteriaOperatorCollection(operands.Where(o => !ReferenceEquals(o, null))); }
    public GroupOperatorType OperatorType { get; }
    public CriteriaOperatorCollection Operands { get; }

    internal override object Evaluate(Func<string, object> getValue) =>
      OperatorType == GroupOperatorType.And ? Operands.All(o => o.Fit(getValue)) : Operands.Any(o => o.Fit(getValue));

    public override string ToString() => string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands.Select(o => "(" + o + ")"));
  }

}

namespace DevExpress.Data.Mask
{
  [Flags]
  public enum DateTimePart { None = 0, Date = 1, Time = 2, Both = 3 }

  /// <summary>Turns typed text into an edit value under a mask.</summary>
  public abstract class MaskManager
  {
    /// <summary>
    /// The library's MaskManager also declares cursor movement, insert, delete and undo members;
    /// this one only takes an initial value, formats it and returns it.
    /// </summary>
    public event EventHandler EditTextChanged;

    public abstract object GetCurrentEditValue();
    public abstract void SetInitialEditValue(object initialEditValue);
    public abstract string GetCurrentEditText();
    public abstract string GetCurrentDisplayText();

    protected void RaiseEditTextChanged() => EditTextChanged?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>Edits one element of a date: keeps its value in a range.</summary>
  public abstract class DateTimeElementEditor
  {
    public abstract int GetResult();
    public abstract string DisplayText { get; }
    public abstract bool Insert(string text);
    public abstract bool Delete();
  }

  public class DateTimeNumericRangeElementEditor : DateTimeElementEditor
  {
    private readonly int minValue, maxValue, minDigits, maxDigits;
    private int value;
    private int typedDigits;

    public DateTimeNumericRangeElementEditor(int initialValue, int minValue, int maxValue, int minDigits, int maxDigits)
    {
      value = initialValue; this.minValue = minValue; this.maxValue = maxValue; this.minDigits = minDigits; this.maxDigits = maxDigits;
    }

    public override int GetResult() => Math.Max(minValue, Math.Min(maxValue, value));
    public override string DisplayText => GetResult().ToString(new string('0', Math.Max(1, minDigits)), CultureInfo.InvariantCulture);

    public override bool Insert(string text)
    {
      if (text.Length != 1 || !char.IsDigit(text[0])) return false;
      int digit = text[0] - '0';
      value = typedDigits == 0 || typedDigits >= maxDigits ? digit : value * 10 + digit;
      typedDigits = typedDigits >= maxDigits ? 1 : typedDigits + 1;
      if (value > maxValue) { value = digit; typedDigits = 1; }
      return true;
    }

    public override bool Delete() { value = minValue; typedDigits = 0; return true; }
  }

  /// <summary>One run of the mask: a date part or literal text.</summary>
  public abstract class DateTimeMaskFormatElement
  {
    protected DateTimeMaskFormatElement(string mask, DateTimeFormatInfo dateTimeFormatInfo) { Mask = mask; DateTimeFormatInfo = dateTimeFormatInfo; }
    public string Mask { get; }
    public DateTimeFormatInfo DateTimeFormatInfo { get; }
    public abstract bool Editable { get; }
    public abstract string Format(DateTime formattedDateTime);
  }

  public class DateTimeMaskFormatElement_Literal : DateTimeMaskFormatElement
  {
    public DateTimeMaskFormatElement_Literal(string mask, DateTimeFormatInfo info) : base(mask, info) { }
    public override bool Editable => false;
    /// <summary>
    /// Separators such as / and : print exactly as written here, while a .NET date format replaces
    /// them with the culture's date and time separators.
    /// </summary>
    public override string Format(DateTime formattedDateTime) => Mask;
  }

  public abstract class DateTimeMaskFormatElementEditable : DateTimeMaskFormatElement
  {
    protected DateTimeMaskFormatElementEditable(string mask, DateTimeFormatInfo info, DateTimePart part) : base(mask, info) { DateTimePart = part; }
    public DateTimePart DateTimePart { get; }
    public override bool Editable => true;
    public abstract DateTimeElementEditor CreateElementEditor(DateTime editedDateTime);
    public abstract DateTime ApplyElement(int result, DateTime editedDateTime);
  }

  public abstract class DateTimeNumericRangeFormatElementEditable : DateTimeMaskFormatElementEditable
  {
    protected DateTimeNumericRangeFormatElementEditable(string mask, DateTimeFormatInfo info, DateTimePart part) : base(mask, info, part) { }
    public override string Format(DateTime formattedDateTime) => formattedDateTime.ToString(Mask.Length == 1 ? "%" + Mask : Mask, DateTimeFormatInfo);
  }

  /// <summary>A numeric part of a date (day, month, year, hour, minute, second, fraction).</summary>
  public class DateTimeMaskFormatElement_Numeric : DateTimeNumericRangeFormatElementEditable
  {
    public DateTimeMaskFormatElement_Numeric(string mask, DateTimeFormatInfo info, DateTimePart part) : base(mask, info, part) { }

    private int Get(DateTime d)
    {
      switch (Mask[0])
      {
        case 'd': return d.Day;
        case 'M': return d.Month;
        case 'y': return Mask.Length <= 2 ? d.Year % 100 : d.Year;
        case 'H': return d.Hour;
        case 'h': return d.Hour % 12 == 0 ? 12 : d.Hour % 12;
        case 'm': return d.Minute;
        case 's': return d.Second;
        default: return (int)(d.Ticks % TimeSpan.TicksPerSecond / (long)Math.Pow(10, 7 - Math.Min(Mask.Length, 7)));
      }
    }

    public override DateTimeElementEditor CreateElementEditor(DateTime editedDateTime)
    {
      switch (Mask[0])
      {
        case 'd': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 1, DateTime.DaysInMonth(editedDateTime.Year, editedDateTime.Month), Mask.Length, 2);
        case 'M': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 1, 12, Mask.Length, 2);
        case 'y': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), Mask.Length <= 2 ? 0 : 1, Mask.Length <= 2 ? 99 : 9999, Mask.Length, Mask.Length <= 2 ? 2 : 4);
        case 'H': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 0, 23, Mask.Length, 2);
        case 'h': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 1, 12, Mask.Length, 2);
        case 'm':
        case 's': return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 0, 59, Mask.Length, 2);
        default: return new DateTimeNumericRangeElementEditor(Get(editedDateTime), 0, (int)Math.Pow(10, Math.Min(Mask.Length, 7)) - 1, Mask.Length, Mask.Length);
      }
    }

    public override DateTime ApplyElement(int result, DateTime d)
    {
      switch (Mask[0])
      {
        case 'd': return new DateTime(d.Year, d.Month, Math.Min(result, DateTime.DaysInMonth(d.Year, d.Month))).Add(d.TimeOfDay);
        case 'M': return new DateTime(d.Year, result, Math.Min(d.Day, DateTime.DaysInMonth(d.Year, result))).Add(d.TimeOfDay);
        case 'y':
          int year = Mask.Length <= 2 ? d.Year / 100 * 100 + result : Math.Max(1, result);
          return new DateTime(year, d.Month, Math.Min(d.Day, DateTime.DaysInMonth(year, d.Month))).Add(d.TimeOfDay);
        case 'H': return d.Date.AddHours(result).AddTicks(d.Ticks % TimeSpan.TicksPerHour);
        case 'h': return d.Date.AddHours(result % 12 + (d.Hour >= 12 ? 12 : 0)).AddTicks(d.Ticks % TimeSpan.TicksPerHour);
        case 'm': return d.AddMinutes(result - d.Minute);
        case 's': return d.AddSeconds(result - d.Second);
        default: return d.AddTicks(-(d.Ticks % TimeSpan.TicksPerSecond)).AddTicks(result * (long)Math.Pow(10, 7 - Math.Min(Mask.Length, 7)));
      }
    }
  }

  public class DateTimeMaskFormatElement_Millisecond : DateTimeMaskFormatElement_Numeric
  {
    public DateTimeMaskFormatElement_Millisecond(string mask, DateTimeFormatInfo info) : base(mask, info, DateTimePart.Time) { }
  }

  public class DateTimeMaskFormatElement_H24 : DateTimeMaskFormatElement_Numeric
  {
    public DateTimeMaskFormatElement_H24(string mask, DateTimeFormatInfo info) : base(mask, info, DateTimePart.Time) { }
  }

  /// <summary>A date mask split into its elements.</summary>
  public class DateTimeMaskFormatInfo : IEnumerable<DateTimeMaskFormatElement>
  {
    protected List<DateTimeMaskFormatElement> innerList = new List<DateTimeMaskFormatElement>();

    public DateTimeMaskFormatInfo(string mask, DateTimeFormatInfo dateTimeFormatInfo)
    {
      DateTimeFormatInfo = dateTimeFormatInfo;
      // Only d, D, t, T, g and G expand to culture patterns here. Any other single letter, such as
      // M, is read as a custom run, though .NET and the library's masks treat M as the month-day
      // pattern.
      string expanded = mask.Length == 1 ? ExpandStandard(mask[0], dateTimeFormatInfo) : mask;
      int i = 0;
      while (i < expanded.Length)
      {
        char c = expanded[i];
        int j = i;
        while (j < expanded.Length && expanded[j] == c) j++;
        string run = expanded.Substring(i, j - i);
        // Only d, M, y, H, h, m, s and f start editable elements. Anything else, including tt,
        // quotes and backslash escapes, becomes literal text printed as written, while .NET date
        // formats and the library's date masks read tt as the AM/PM designator and quotes as
        // literal delimiters.
        if ("dMyHhms".IndexOf(c) >= 0)
          innerList.Add(c == 'H' ? new DateTimeMaskFormatElement_H24(run, dateTimeFormatInfo)
            : new DateTimeMaskFormatElement_Numeric(run, dateTimeFormatInfo, "dMy".IndexOf(c) >= 0 ? DateTimePart.Date : DateTimePart.Time));
        else if (c == 'f')
          innerList.Add(new DateTimeMaskFormatElement_Millisecond(run, dateTimeFormatInfo));
        else
          innerList.Add(new DateTimeMaskFormatElement_Literal(run, dateTimeFormatInfo));
        i = j;
      }
    }

    private static string ExpandStandard(char c, DateTimeFormatInfo info)
    {
      switch (c)
      {
        case 'd': return info.ShortDatePattern;
        case 'D': return info.LongDatePattern;
        case 't': return info.ShortTimePattern;
        case 'T': return info.LongTimePattern;
        case 'g': return info.ShortDatePattern + " " + info.ShortTimePattern;
        case 'G': return info.ShortDatePattern + " " + info.LongTimePattern;
        default: return c.ToString();
      }
    }

    public DateTimeFormatInfo DateTimeFormatInfo { get; }
    public int Count => innerList.Count;
    public DateTimeMaskFormatElement this[int index] => innerList[index];

    public string Format(DateTime value) => string.Concat(innerList.Select(e => e.Format(value)));

    public IEnumerator<DateTimeMaskFormatElement> GetEnumerator() => innerList.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => innerList.GetEnumerator();
  }

  /// <summary>Edits a date element by element under a date mask.</summary>
  public class DateTimeMaskManagerCore : MaskManager
  {
    protected DateTimeMaskFormatInfo fFormatInfo;
    protected readonly DateTimeFormatInfo fInitialDateTimeFormatInfo;
    private readonly bool allowNull;
    private DateTime? value;

    public DateTimeMaskManagerCore(string mask, bool isOperatorMask, CultureInfo culture, bool allowNull)
    {
      fInitialDateTimeFormatInfo = (culture ?? CultureInfo.CurrentCulture).DateTimeFormat;
      fFormatInfo = new DateTimeMaskFormatInfo(mask, fInitialDateTimeFormatInfo);
      this.allowNull = allowNull;
    }

    public override object GetCurrentEditValue() => value.HasValue ? value.Value : (allowNull ? null : DateTime.Today);

    public override void SetInitialEditValue(object initialEditValue)
    {
      value = initialEditValue is DateTime d ? d : null;
      RaiseEditTextChanged();
    }

    public override string GetCurrentEditText() => value.HasValue ? fFormatInfo.Format(value.Value) : string.Empty;
    public override string GetCurrentDisplayText() => GetCurrentEditText();

  }
}
