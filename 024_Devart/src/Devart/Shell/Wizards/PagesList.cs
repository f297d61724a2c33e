using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Wizards
{
  /// <summary>Raised by WizardListBox when an item is clicked or Enter is pressed on it.</summary>
  internal delegate void ItemClickedHandler(WizardListBox sender, int itemIndex);

  /// <summary>Raised by PagesList when the user picks a page in the list.</summary>
  internal delegate void PageSelectedHandler(PagesList sender, int index);

  /// <summary>
  /// The list of wizard steps at the side of the wizard form: the WizardListBox under the names
  /// the form calls.
  /// </summary>
  internal class PagesList : WizardListBox
  {
    public PagesList()
    {
      ItemClick += (sender, index) => PageSelected?.Invoke(this, index);
    }

    public event PageSelectedHandler PageSelected;

    public void SetSelectionColor(Color color) { SelectedItemBackgroundColor = color; }
    public void SetItemTextColor(Color color) { TextColor = color; }
    public void SetItemSelectedTextColor(Color color) { SelectedTextColor = color; }
    public void SetHotTrack(bool value) { UseHandCursor = value; }

    // WizardListBox draws no connecting lines, images or step numbers: these settings change nothing in it.
    public void SetLineColor(Color color) { }
    public void SetShowLines(bool value) { }
    public void SetShowImages(bool value) { }
    public void SetShowStepNumbers(bool value) { }

    public bool IsStepsChanged(IList<WizardPageInfo> steps) { return NeedToUpdate(steps); }

    public void SetSteps(IList<WizardPageInfo> steps) { Update(steps); }
  }
}
