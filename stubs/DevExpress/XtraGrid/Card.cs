// Stand-in for DevExpress WinForms (not served): the card view members that the data editor's card view
// (DataCardView, DataCardViewInfo, its painter and customization form) overrides and calls, written from those callers:
// card texts and captions, card width, appearances, print options, the quick customization form's editors, and the
// paint parts (plain: the stand-in shows a card view's rows in the grid's DataGridView).
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Card.Drawing;
using DevExpress.XtraGrid.Views.Card.ViewInfo;

namespace DevExpress.Skins
{
  public static partial class GridSkins
  {
    public const string SkinCardCaption = "CardCaption";
    public const string SkinCardCaptionSelected = "CardCaptionSelected";
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  public partial class ColumnView
  {
    public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName));
  }
}

namespace DevExpress.XtraGrid.Views.Card
{
  public class CardViewAppearances
  {
    public AppearanceObject Card { get; } = new AppearanceObject();
    public AppearanceObject CardCaption { get; } = new AppearanceObject();
    public AppearanceObject FieldCaption { get; } = new AppearanceObject();
    public AppearanceObject FieldValue { get; } = new AppearanceObject();
    public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject();
    public AppearanceObject SelectedCardCaption { get; } = new AppearanceObject();
    public AppearanceObject HideSelectionCardCaption { get; } = new AppearanceObject();
  }

  public class CardOptionsPrint
  {
    public bool PrintCardCaption { get; set; } = true;
    public bool PrintEmptyFields { get; set; } = true;
    public bool AutoHorzWidth { get; set; }
  }

  public partial class CardOptionsBehavior
  {
    public bool Sizeable { get; set; }
  }

  /// <summary>The look of a card view: it makes the view's view info and painters.</summary>
  public class CardPaintStyle : ViewPaintStyle
  {
    public virtual CardElementsPainter CreateElementsPainter(BaseView view) => new CardElementsPainter();
    public override BaseViewPainter CreatePainter(BaseView view) => new CardPainter((CardView)view);
    public override BaseViewInfo CreateViewInfo(BaseView view) => new CardViewInfo((CardView)view);
  }

  public partial class CardView : ISkinProvider
  {
    private ViewPaintStyle paintStyle;
    private BaseViewPainter painter;

    public CardViewAppearances Appearance { get; } = new CardViewAppearances();
    protected override ColumnViewOptionsView OptionsViewCore => OptionsView;
    public CardOptionsPrint OptionsPrint { get; } = new CardOptionsPrint();
    public int CardWidth { get; set; } = 200;
    public ViewPaintStyle PaintStyle => paintStyle ?? (paintStyle = new CardPaintStyle());
    public BaseViewPainter Painter => painter ?? (painter = PaintStyle.CreatePainter(this));
    string ISkinProvider.SkinName => LookAndFeel.SkinName;

    /// <summary>Puts the painter of the paint style in place.</summary>
    protected void ReplacePaint(ViewPaintStyle style, BaseViewPainter newPainter) { paintStyle = style; painter = newPainter; }

    protected virtual void UpdateRowAutoHeight(int rowHandle, bool rowLoaded = false) => InvalidateRow(rowHandle);
    protected virtual void DoInternalLayout() => LayoutChanged();

    /// <summary>The card's caption: CardCaptionFormat with the card's number.</summary>
    public virtual string GetCardCaption(int rowHandle) => string.Format(CardCaptionFormat ?? "{0}", rowHandle + 1, RowCount);

    /// <summary>The card as text: its caption, then a field a line.</summary>
    protected virtual bool GetCardText(StringBuilder sb, int rowHandle)
    {
      if (!IsValidRowHandle(rowHandle)) return false;
      sb.Append(GetCardCaption(rowHandle)).Append("\r\n");
      foreach (GridColumn column in VisibleColumns) sb.Append(column.GetCaption()).Append(":\t").Append(GetRowCellDisplayText(rowHandle, column)).Append("\r\n");
      return true;
    }

    /// <summary>The selected cards (or the focused one) as text, one after the other (what a copy puts on the clipboard).</summary>
    protected override string GetText()
    {
      StringBuilder sb = new StringBuilder();
      foreach (int row in SelectedRowsCount > 0 ? GetSelectedRows() : new[] { FocusedRowHandle }) GetCardText(sb, row);
      return sb.ToString();
    }

    protected virtual ToolTipControlInfo GetToolTipObjectInfo(Point p)
    {
      CardHitInfo hit = CalcHitInfo(p);
      return hit.InField && hit.Column != null ? new ToolTipControlInfo(hit.Column, GetRowCellDisplayText(hit.RowHandle, hit.Column)) : null;
    }
  }

  public partial class CardQuickCustomizationForm
  {
    private Panel containerControl;

    /// <summary>The panel of the field editors; Editors holds one button editor a column.</summary>
    public Panel ContainerControl => containerControl ?? (containerControl = new Panel { Dock = DockStyle.Bottom, AutoScroll = true, Height = 120 });
    public ArrayList Editors { get; } = new ArrayList();

    /// <summary>A button editor for each column of the view, one under the other.</summary>
    public virtual void CreateColumns()
    {
      ContainerControl.Controls.Clear();
      Editors.Clear();
      int top = 0;
      foreach (GridColumn column in View.Columns)
      {
        ButtonEdit edit = CreateColumnInfo(column);
        edit.Top = top;
        top += edit.Height;
        Editors.Add(edit);
        ContainerControl.Controls.Add(edit);
      }
      if (!Controls.Contains(ContainerControl)) Controls.Add(ContainerControl);
    }

    protected virtual ButtonEdit CreateColumnInfo(GridColumn column) => new ButtonEdit { Text = column.GetCaption(), Width = ContainerControl.Width, Tag = column };

    protected override void OnLoad(EventArgs e)
    {
      CreateColumns();
      base.OnLoad(e);
    }
  }
}

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
  [Flags]
  public enum CardState { Normal = 0, Focused = 2, Selected = 4 }

  public partial class CardCaptionInfo
  {
    public Rectangle Bounds { get; set; }
  }

  public partial class CardInfo
  {
    public CardCaptionInfo CaptionInfo { get; } = new CardCaptionInfo();
    public CardState State { get; set; }
  }

  public partial class CardViewInfo
  {
    private bool constantsCalculated;
    private int cardWidth, cardFieldCaptionWidth;

    public int CardWidth { get { EnsureConstants(); return cardWidth; } set => cardWidth = value; }
    public int CardFieldCaptionWidth { get { EnsureConstants(); return cardFieldCaptionWidth; } set => cardFieldCaptionWidth = value; }

    private void EnsureConstants()
    {
      if (constantsCalculated) return;
      constantsCalculated = true;
      CalcConstants();
    }

    /// <summary>The card width (the view's) and the field caption width (the widest caption in the caption font).</summary>
    protected virtual void CalcConstants()
    {
      CardView view = (CardView)View;
      cardWidth = view.CardWidth;
      Font font = view.Appearance.FieldCaption.Font;
      cardFieldCaptionWidth = view.Columns.Select(c => TextRenderer.MeasureText(c.GetCaption() + ":", font).Width).DefaultIfEmpty(0).Max();
    }
  }
}

namespace DevExpress.XtraGrid.Views.Card.Drawing
{
  public class CardElementsPainter
  {
    public ObjectPainter CardCaption { get; } = new ObjectPainter();
  }

  public class CardViewDrawArgs : ViewDrawArgs
  {
    public CardViewDrawArgs(GraphicsCache cache, CardViewInfo viewInfo, Rectangle bounds) : base(cache, viewInfo, bounds) { }
    public new CardViewInfo ViewInfo => (CardViewInfo)base.ViewInfo;
  }

  public class CardObjectInfoArgs : ObjectInfoArgs
  {
    public CardObjectInfoArgs(CardViewInfo viewInfo, CardInfo card) { ViewInfo = viewInfo; Card = card; }
    public CardViewInfo ViewInfo { get; }
    public CardInfo Card { get; }
  }

  /// <summary>Draws the cards of a card view; the caption background in the caption appearance's back colour.</summary>
  public class CardPainter : BaseViewPainter
  {
    public CardPainter(CardView view) : base(view) { }
    public new CardView View => (CardView)base.View;

    protected virtual void DrawCardCaptionBackground(CardViewDrawArgs e, CardInfo card, AppearanceObject appearance)
    {
      Color color = appearance.BackColor.IsEmpty ? System.Drawing.SystemColors.ActiveCaption : appearance.BackColor;
      using (Brush brush = new SolidBrush(color)) e.Graphics.FillRectangle(brush, card.CaptionInfo.Bounds);
    }

    public void DrawCardCaption(CardViewDrawArgs e, CardInfo card) =>
      DrawCardCaptionBackground(e, card, (card.State & CardState.Focused) != 0 ? View.Appearance.FocusedCardCaption : View.Appearance.CardCaption);
  }

  /// <summary>Draws a card caption as the skin's caption element.</summary>
  public class SkinCardCaptionPainter : ObjectPainter
  {
    public SkinCardCaptionPainter(ISkinProvider provider) { Provider = provider; }
    public ISkinProvider Provider { get; }

    public override void DrawObject(ObjectInfoArgs e) =>
      ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, new SkinElementInfo(GridSkins.GetSkin(Provider)[GridSkins.SkinCardCaption], e.Bounds));
  }
}
