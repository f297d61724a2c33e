// Stand-in for DevExpress WinForms (not served): grid, card view and navigator members the data editor's table control
// (DataTableEditorControl) calls that the rest of this stand-in lacks, written from that caller. The stand-in's
// grid shows no detail (master-detail) views and prints nothing.
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
  public partial class GridControl
  {
    /// <summary>The view that prints and exports: the main view.</summary>
    public BaseView DefaultView => MainView;

    /// <summary>Whether the grid is between BeginInit and EndInit.</summary>
    public bool IsLoading => updateCount > 0;

    public bool UseEmbeddedNavigator { get; set; }

    /// <summary>Shows the print preview of the grid; the stand-in prints nothing.</summary>
    public void ShowPrintPreview()
    {
    }
  }

}

namespace DevExpress.XtraGrid.Views.Base
{
  /// <summary>A column and the direction the view sorts it in.</summary>
  public class GridColumnSortInfo
  {
    public GridColumnSortInfo(GridColumn column, Data.ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
    public GridColumn Column { get; }
    public Data.ColumnSortOrder SortOrder { get; }
  }

  public partial class GridColumnSortInfoCollection
  {
    /// <summary>Sorts the view by the column too, in the given direction.</summary>
    public void Add(GridColumnSortInfo info)
    {
      if (info.Column == null) return;
      info.Column.SortIndex = Count;
      info.Column.SortOrder = info.SortOrder;
    }
  }

  public partial class ViewFilter
  {
    /// <summary>The view's filter criteria.</summary>
    public CriteriaOperator Criteria => view.ActiveFilterCriteria;
  }

  public partial class ColumnView
  {
    /// <summary>The number of grouped columns.</summary>
    public int GroupCount => Columns.Count(c => c.GroupIndex >= 0);

    /// <summary>Opens the filter editor on the column; the stand-in has no filter editor dialog.</summary>
    public void ShowFilterEditor(GridColumn column)
    {
    }
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public class FilterPopupListBoxEventArgs : EventArgs
  {
    public FilterPopupListBoxEventArgs(GridColumn column, XtraEditors.Repository.RepositoryItemComboBox comboBox) { Column = column; ComboBox = comboBox; }
    public GridColumn Column { get; }
    public XtraEditors.Repository.RepositoryItemComboBox ComboBox { get; }
  }

  public delegate void FilterPopupListBoxEventHandler(object sender, FilterPopupListBoxEventArgs e);

  public class MasterRowGetLevelDefaultViewEventArgs : EventArgs
  {
    public MasterRowGetLevelDefaultViewEventArgs(int rowHandle, int relationIndex) { RowHandle = rowHandle; RelationIndex = relationIndex; }
    public int RowHandle { get; }
    public int RelationIndex { get; }
    public BaseView DefaultView { get; set; }
  }

  public delegate void MasterRowGetLevelDefaultViewEventHandler(object sender, MasterRowGetLevelDefaultViewEventArgs e);

  public class CustomMasterRowEventArgs : EventArgs
  {
    public CustomMasterRowEventArgs(int rowHandle, int relationIndex) { RowHandle = rowHandle; RelationIndex = relationIndex; }
    public int RowHandle { get; }
    public int RelationIndex { get; }
  }

  public delegate void CustomMasterRowEventHandler(object sender, CustomMasterRowEventArgs e);

  public partial class GridOptionsDetail
  {
    public bool AllowExpandEmptyDetails { get; set; }
  }

  public partial class GridView
  {
    /// <summary>Raised for the detail view of a master row; the stand-in shows no details.</summary>
    public event MasterRowGetLevelDefaultViewEventHandler MasterRowGetLevelDefaultView;

    /// <summary>Raised when a master row is expanded; the stand-in shows no details.</summary>
    public event CustomMasterRowEventHandler MasterRowExpanded;

    public void ColumnsCustomization() => ColumnsCustomization(Point.Empty);

    /// <summary>Selects the cells of the rows from the first to the last handle (the stand-in selects whole rows).</summary>
    public void SelectCells(int startRowHandle, GridColumn startColumn, int endRowHandle, GridColumn endColumn)
    {
      for (int row = Math.Min(startRowHandle, endRowHandle); row <= Math.Max(startRowHandle, endRowHandle); row++)
        SelectCell(row, endColumn);
    }

    /// <summary>The columns of the selected cells in the row.</summary>
    public GridColumn[] GetSelectedCells(int rowHandle) => GetSelectedCells().Where(c => c.RowHandle == rowHandle).Select(c => c.Column).ToArray();

    /// <summary>Whether the row's details or group are expanded; the stand-in shows no details and no collapsed groups.</summary>
    public bool GetRowExpanded(int rowHandle) => IsGroupRow(rowHandle);

    public void ExpandGroupRow(int rowHandle)
    {
    }

    public void ExpandGroupLevel(int level)
    {
    }

    public void CollapseAllDetails()
    {
    }

    public void InvalidateRows() => GridControl?.Invalidate();
  }
}

namespace DevExpress.XtraGrid.Views.Card
{
  public class CardCaptionCustomDrawEventArgs : EventArgs
  {
    public CardCaptionCustomDrawEventArgs(int rowHandle, object cardInfo) { RowHandle = rowHandle; CardInfo = cardInfo; }
    public int RowHandle { get; }
    public object CardInfo { get; }
    public bool Handled { get; set; }
  }

  public delegate void CardCaptionCustomDrawEventHandler(object sender, CardCaptionCustomDrawEventArgs e);

  public partial class CardView
  {
    /// <summary>Raised before a card's caption is drawn.</summary>
    public event CardCaptionCustomDrawEventHandler CustomDrawCardCaption;

    /// <summary>The appearances the cards are drawn with.</summary>
    public CardViewAppearances PaintAppearance => Appearance;

    public Grid.GridOptionsFind OptionsFind { get; } = new Grid.GridOptionsFind();
  }
}

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
  public partial class CardCaptionInfo
  {
    public AppearanceObject PaintAppearance { get; } = new AppearanceObject();
  }
}

namespace DevExpress.XtraEditors
{
  public partial class NavigatorButton
  {
    internal ControlNavigator Navigator { get; set; }

    /// <summary>Does the button's action on its navigator's control (the ButtonClick handlers are not asked).</summary>
    public void DoClick() => Navigator?.PerformAction(this);
  }

  public partial class ControlNavigator
  {
    internal void PerformAction(NavigatorButton button) => DoAction(button.ButtonType, button);
  }

  public partial class ControlNavigatorButtons
  {
    private NavigatorButton[] All => new[] { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit };

    /// <summary>Each button does its action on the navigator that owns the buttons.</summary>
    private void BindButtons()
    {
      foreach (NavigatorButton button in All)
        button.Navigator = Owner as ControlNavigator;
    }

    /// <summary>Enables each button whose action the navigated control allows now.</summary>
    public void UpdateButtonsState()
    {
      INavigatableControl control = (Owner as ControlNavigator)?.NavigatableControl;
      foreach (NavigatorButton button in All)
        button.Enabled = control != null && control.IsActionEnabled(button.ButtonType);
    }
  }
}

namespace DevExpress.Data
{
  public partial class ServerModeOrderDescriptor
  {
    /// <summary>The name of the column sorted on.</summary>
    public string Expression => (SortExpression as OperandProperty)?.PropertyName;
  }
}

namespace DevExpress.Data
{
  public partial class DataController
  {
    /// <summary>Whether the row being edited holds values not yet posted: a new row, or a changed value.</summary>
    public bool IsCurrentRowModified
    {
      get
      {
        if (!(editingRow is System.Data.DataRowView view)) return false;
        System.Data.DataRow row = view.Row;
        if (view.IsNew || !row.HasVersion(System.Data.DataRowVersion.Current)) return true;
        return row.HasVersion(System.Data.DataRowVersion.Proposed) && row.Table.Columns.Cast<System.Data.DataColumn>()
          .Any(c => !Equals(row[c, System.Data.DataRowVersion.Proposed], row[c, System.Data.DataRowVersion.Current]));
      }
    }
  }
}

namespace DevExpress.Data.Filtering
{
  public abstract partial class CriteriaOperator
  {
    private static readonly System.Text.RegularExpressions.Regex Comparison =
      new System.Text.RegularExpressions.Regex(@"^\s*\[(?<name>[^\]]+)\]\s*(?:(?<op><>|<=|>=|=|<|>)\s*\?|(?<null>Is\s+(?<not>Not\s+)?Null))\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    /// <summary>
    /// The criteria of a column compared with a value (<c>[Name] &gt;= ?</c>, the ? taking the first parameter) or
    /// tested for null (<c>[Name] Is Null</c>, <c>[Name] Is Not Null</c>), as the grid's quick filters write them; null
    /// for any other text.
    /// </summary>
    public static CriteriaOperator TryParse(string criteria, params object[] parameters)
    {
      System.Text.RegularExpressions.Match match = Comparison.Match(criteria ?? string.Empty);
      if (!match.Success) return null;
      OperandProperty property = new OperandProperty(match.Groups["name"].Value);
      if (match.Groups["null"].Success)
      {
        CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, property);
        return match.Groups["not"].Success ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
      }
      OperandValue value = new OperandValue(parameters != null && parameters.Length > 0 ? parameters[0] : null);
      switch (match.Groups["op"].Value)
      {
        case "=": return new BinaryOperator(property, value, BinaryOperatorType.Equal);
        case "<>": return new BinaryOperator(property, value, BinaryOperatorType.NotEqual);
        case "<": return new BinaryOperator(property, value, BinaryOperatorType.Less);
        case "<=": return new BinaryOperator(property, value, BinaryOperatorType.LessOrEqual);
        case ">": return new BinaryOperator(property, value, BinaryOperatorType.Greater);
        default: return new UnaryOperator(UnaryOperatorType.Not, new BinaryOperator(property, value, BinaryOperatorType.Less));
      }
    }
  }
}

namespace DevExpress.XtraGrid.Columns
{
  public partial class GridColumnCollection
  {
    /// <summary>A new column at the index.</summary>
    public GridColumn Insert(int index)
    {
      GridColumn column = new GridColumn();
      List.Insert(index, column);
      return column;
    }
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>A navigator's button.</summary>
  public class NavigatorButtonBase
  {
  }

  public partial class NavigatorButton : NavigatorButtonBase
  {
  }

  public partial class NavigatorButtonClickEventArgs
  {
    public NavigatorButtonClickEventArgs(NavigatorButtonBase button) : this((NavigatorButton)button) { }
  }

  public partial class ControlNavigator
  {
    /// <summary>The format of the navigator's text: {0} the position, {1} the count of records.</summary>
    public string TextStringFormat
    {
      get => Buttons.ViewInfo.TextViewInfo.TextStringFormat;
      set { Buttons.ViewInfo.TextViewInfo.TextStringFormat = value; Invalidate(); }
    }
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  /// <summary>The grid's view options; a change of the group panel's visibility is notified.</summary>
  public partial class GridOptionsView : System.ComponentModel.INotifyPropertyChanged
  {
    private bool showGroupPanel = true;

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
  }
}
