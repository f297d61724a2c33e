/*
 * Reports a selection of exactly one item: the hierarchy and item ID given at construction.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration
{
  sealed class VsMultiItemSelect : IVsMultiItemSelect
  {
    IVsHierarchy _targetHierarchy;
    uint _itemID;

    public VsMultiItemSelect(IVsHierarchy targetHierarchy, uint itemID)
    {
      _targetHierarchy = targetHierarchy;
      _itemID = itemID;
    }

    /// <summary>
    /// Counts are fixed: one item, and the same-item flag is set to 1.
    /// </summary>
    public int GetSelectionInfo(out uint numberOfSelectedItems, out int areMultipleSelectionsOfSameItem)
    {
      numberOfSelectedItems = 1;
      areMultipleSelectionsOfSameItem = 1;
      return VSConstants.S_OK;
    }

    public int GetSelectedItems(uint grfGetItemSelection, uint cItems, VSITEMSELECTION[] rgItemSel)
    {
      // Fails when the caller claims more items than the array holds; otherwise only the first
      // slot is written, whatever cItems is.
      if (cItems > rgItemSel.Length)
        return VSConstants.E_FAIL;

      VSITEMSELECTION vsItemSel = new VSITEMSELECTION();
      vsItemSel.itemid = _itemID;
      vsItemSel.pHier = _targetHierarchy;

      rgItemSel[0] = vsItemSel;

      return VSConstants.S_OK;
    }
  }
}
