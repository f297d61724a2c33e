/*
 * Compares two large values as hex dumps. OnLoadData turns the left and right data into bytes,
 * dumps both with one address width, and exposes them as Value1 and Value2 to a HexCompareControl
 * that is built on first use. The status captions give each side's size, and the control's active
 * editor picks the side used for IsNull and for copying. Text search is handed on to the control.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor {
  class HexCompareData: LobCompareDataBase, ITextSearchProvider, ITextCompareDataSource {

    private Lazy<HexCompareControl> fViewLazy;
    private bool fViewWhiteSpaces;
    private string fValue1;
    private string fValue2;

    public HexCompareData() {
      // Any member that reads the view creates it, ActiveEditorType and the search members
      // included.
      fViewLazy = new Lazy<HexCompareControl>(CreateView);
    }

    #region Public Properties
    public override LobFormat NativeFormat => LobFormat.Hex;
    public string Value1 { get => fValue1; private set => fValue1 = value; }
    public string Value2 { get => fValue2; private set => fValue2 = value; }
    #endregion Public Properties

    #region public bool ViewWhiteSpaces
    public bool ViewWhiteSpaces { 
      get => fViewWhiteSpaces; 
      set {
        fViewWhiteSpaces = value; 
        this.OnPropertyChanged(nameof(ViewWhiteSpaces));
      }
    }
    #endregion ViewWhiteSpaces

    #region Overrides

    /// <summary>
    /// A missing side counts as size 0.
    /// </summary>
    public string StatusCaption => FormatLobSize(this.LeftData?.Size ?? 0L, NativeFormat);
    public string StatusCaptionDiff => FormatLobSize(this.RightData?.Size ?? 0L, NativeFormat);

    public override TextCompareControlType ActiveEditorType => this.fViewLazy.Value.GetActiveEditor();

    /// <summary>
    /// When the right editor is active it checks Value2, and otherwise
    /// it checks Value1.
    /// </summary>
    public override bool IsNull => this.ActiveEditorType != TextCompareControlType.Right ? this.Value1 == null : this.Value2 == null;

    public override CompareDataControlBase GetView() => this.fViewLazy.Value;

    /// <summary>
    /// The right editor copies RightData, and every other editor copies LeftData.
    /// </summary>
    public override void CopyToClipboard() =>
      DbClipboard.UpdateFromBlob(this.ActiveEditorType == TextCompareControlType.Right ? this.RightData : this.LeftData, this.NativeFormat);

    #endregion Overrides

    public override void Clear() {
      this.Value1 = this.Value2 = null;
      base.Clear();
    }

    protected override void ClearView() {
      // A view that was never created is left uncreated rather than built just to be cleared.
      if(this.fViewLazy.IsValueCreated)
        this.fViewLazy.Value.ClearViews();
    }

    protected override void OnLoadData() {
      // A missing side yields null, which GetBytes turns into an empty array dumped with width 2.
      byte[] lLeft = HexFormatter.GetBytes(this.LeftData?.GetFormattedValue(NativeFormat));
      byte[] lRight = HexFormatter.GetBytes(this.RightData?.GetFormattedValue(NativeFormat));

      // E.g. 300 left bytes need width 4 and 10 right bytes need width 2; both dumps use 4, so
      // each right line gets two leading zeros.
      int lAddressWidth = Math.Max(HexFormatter.GetAddressWidth(lLeft), HexFormatter.GetAddressWidth(lRight));

      this.Value1 = HexFormatter.Format(lLeft, lAddressWidth);
      this.Value2 = HexFormatter.Format(lRight, lAddressWidth);
      this.OnPropertyChanged(nameof(this.StatusCaption), nameof(this.StatusCaptionDiff), nameof(Value1), nameof(Value2));
      // The values and their notices are set before the view loads, so the view reads the new
      // dumps.
      this.fViewLazy.Value.LoadData();

      base.OnLoadData();
    }

    public int ItemCount => ((ITextSearchProvider)this.fViewLazy.Value).ItemCount;

    public ITextSearchProvider NextTarget => ((ITextSearchProvider)this.fViewLazy.Value).NextTarget;

    public ITextSearchProvider SearchTarget => ((ITextSearchProvider)this.fViewLazy.Value).SearchTarget;

    private HexCompareControl CreateView() => new HexCompareControl(this);
  }
}
