/*
 * A dialog for picking a single value from a lookup dropdown, shown under a caption. The
 * constructor preloads the value, and the caller configures the dropdown through LookupProperties.
 * After the dialog closes, Result returns whatever value the editor then holds.
 */
using Devart.Shell.Controls;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;

namespace Devart.Shell.Controls
{
  public partial class CustomLookUpEditor : SizeableDialog
  {
    public CustomLookUpEditor(object editValue, string paramCaption)
    {
      InitializeComponent();
      InitializeResources();
      HelpKeyword = CommonHelpKeywords.OptionValueEditor;
      lbCaption.Text = paramCaption;
      cbIntValue.EditValue = editValue;
    }

    public object Result
    {
      get { return cbIntValue.EditValue; }
    }

    public RepositoryItemLookUpEdit LookupProperties
    {
      get
      {
        return cbIntValue.Properties;
      }
    }

    /// <summary>
    /// Hides the base property with new but reads and writes straight through to base.HelpKeyword.
    /// </summary>
    public new string HelpKeyword 
    { 
      get { return base.HelpKeyword; }
      set { base.HelpKeyword = value;}
    }
  }
}
