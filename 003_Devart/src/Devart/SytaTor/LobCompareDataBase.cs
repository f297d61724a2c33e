/*
 * Holds the left and right large values being compared and reports emptiness for whichever side's
 * editor is active.
 */
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor {
  abstract class LobCompareDataBase: CompareDataBase {

    public abstract TextCompareControlType ActiveEditorType { get; }

    /// <summary>
    /// Left checks LeftData and any other editor type checks RightData; a missing side counts as
    /// size 0, so it is empty.
    /// </summary>
    public override bool IsEmpty =>
      (this.ActiveEditorType != TextCompareControlType.Left ? (this.RightData?.Size ?? 0L) : (this.LeftData?.Size ?? 0L)) == 0L;

    protected ILobData LeftData { get; private set; }

    protected ILobData RightData { get; private set; }

    public void SetData(ILobData aLeftData, ILobData aRightData) {
      this.LeftData = aLeftData;
      this.RightData = aRightData;
      this.OnLoadData();
    }

    public override void Clear() {
      this.LeftData = null;
      this.RightData = null;
      this.ClearView();
    }

    protected virtual void ClearView() {
    }
  }
}
