/*
 * Compares two XML values: Value1 and Value2 format the left and right data as XML on every read,
 * and the comparison view, created on first use with this object as its source, shows them.
 * Loading refreshes the view and then announces both values and their size captions.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor {
  class XmlCompareData: LobCompareDataBase, ITextSearchProvider, ITextCompareDataSource {

    private Lazy<XmlCompareControl> iViewLazy;
    private bool iViewWhiteSpaces;

    public XmlCompareData() {
      this.iViewLazy = new Lazy<XmlCompareControl>(CreateView);
    }

    public override LobFormat NativeFormat => LobFormat.Xml;

    public string Value1 => (string)this.LeftData?.GetFormattedValue(NativeFormat);

    public string Value2 => (string)this.RightData?.GetFormattedValue(NativeFormat);

    public bool ViewWhiteSpaces { 
      get => iViewWhiteSpaces; 
      set {
        iViewWhiteSpaces = value;
        this.OnPropertyChanged(nameof(ViewWhiteSpaces));
      }
    }

    #region Overrides

    public override bool IsNull => this.ActiveEditorType != TextCompareControlType.Right ? this.Value2 == null : this.Value1 == null;

    /// <summary>
    /// A missing value counts as length 0, so the caption shows a zero size instead of failing.
    /// </summary>
    public string StatusCaption => FormatLobSize(Value1?.Length ?? 0, NativeFormat);
    public string StatusCaptionDiff => FormatLobSize(Value2?.Length ?? 0, NativeFormat);

    public override TextCompareControlType ActiveEditorType => this.iViewLazy.Value.GetActiveEditor();

    public override CompareDataControlBase GetView() => this.iViewLazy.Value;
    
    /// <summary>
    /// Only an existing view is cleared, so clearing never forces the view to be built.
    /// </summary>
    protected override void ClearView() { if(this.iViewLazy.IsValueCreated) this.iViewLazy.Value.ClearViews(); }
    protected override void OnLoadData() {
      this.iViewLazy.Value.LoadData();
      this.OnPropertyChanged(nameof(this.StatusCaption), nameof(this.StatusCaptionDiff), nameof(Value1), nameof(Value2));
      base.OnLoadData();
    }

    public override void CopyToClipboard() =>
      DbClipboard.UpdateFromBlob(this.ActiveEditorType == TextCompareControlType.Right ? this.LeftData : this.RightData, this.NativeFormat);

    #endregion Overrides

    /// <summary>
    /// Creates the view if needed; the cast throws if the view does not implement
    /// ITextSearchProvider.
    /// </summary>
    public int ItemCount => ((ITextSearchProvider)this.iViewLazy.Value).ItemCount;

    public ITextSearchProvider NextTarget => ((ITextSearchProvider)this.iViewLazy.Value).NextTarget;

    public ITextSearchProvider SearchTarget => ((ITextSearchProvider)this.iViewLazy.Value).SearchTarget;

    private XmlCompareControl CreateView() => new XmlCompareControl(this);
  }
}
