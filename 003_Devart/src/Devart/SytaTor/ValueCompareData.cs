/*
 * Compares two large values side by side, each held in its own TValue instance created with this
 * object. Loading fills the left and right values from LeftData and RightData, then refreshes the
 * comparison view, which is built on first use around those same two instances.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor {
  class ValueCompareData<TValue>: LobCompareDataBase where TValue : LobValue, new() {

    private Lazy<ValueCompareControl> fViewLazy;
    private LobValue fLeftValue;
    private LobValue fRightValue;

    public ValueCompareData() {
      this.fLeftValue = new TValue();
      this.fRightValue = new TValue();
      this.fViewLazy = new Lazy<ValueCompareControl>(CreateView);
    }

    #region Overrides
    public override TextCompareControlType ActiveEditorType => fViewLazy.Value.GetActiveEditor();
    
    /// <summary>
    /// With the left editor active it returns the left value's IsNull, with the right editor the
    /// right value's, and with neither side active it returns true.
    /// </summary>
    public override bool IsNull => ActiveEditorType == TextCompareControlType.Left ? this.fLeftValue.IsNull : ActiveEditorType != TextCompareControlType.Right || this.fRightValue.IsNull;

    public override CompareDataControlBase GetView() => this.fViewLazy.Value;

    public override void CopyToClipboard() {
      if(this.ActiveEditorType == TextCompareControlType.Right)
        this.fRightValue.CopyToClipboard();
      else if(this.ActiveEditorType == TextCompareControlType.Left)
        this.fLeftValue.CopyToClipboard();
    }

    public override void Clear() {
      fLeftValue.Clear();
      fRightValue.Clear();
      base.Clear();
    }
    #endregion

    protected override void OnLoadData() {
      fLeftValue.LoadData(this.LeftData);
      fRightValue.LoadData(this.RightData);
      fViewLazy.Value.LoadData();
      base.OnLoadData();
    }

    private ValueCompareControl CreateView() => new ValueCompareControl(fLeftValue, fRightValue);
  }
}
