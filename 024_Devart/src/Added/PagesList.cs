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

    public Color LineColor { get; private set; }
    public bool ShowLines { get; private set; }
    public bool ShowImages { get; private set; }
    public bool ShowStepNumbers { get; private set; }

    public void SetSelectionColor(Color color) { SelectedItemBackgroundColor = color; }
    public void SetItemTextColor(Color color) { TextColor = color; }
    public void SetItemSelectedTextColor(Color color) { SelectedTextColor = color; }
    public void SetLineColor(Color color) { LineColor = color; }
    public void SetShowLines(bool value) { ShowLines = value; }
    public void SetShowImages(bool value) { ShowImages = value; }
    public void SetShowStepNumbers(bool value) { ShowStepNumbers = value; }
    public void SetHotTrack(bool value) { UseHandCursor = value; }

    public bool IsStepsChanged(IList<WizardPageInfo> steps) { return NeedToUpdate(steps); }

    public void SetSteps(IList<WizardPageInfo> steps) { Update(steps); }
  }
}
