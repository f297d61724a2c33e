namespace Devart.Shell.Controls;

/// <summary>
/// The checkable spin editor repository item.
/// </summary>
public class RepositoryItemCheckableSpinEdit : DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit
{
    /// <summary>
    /// The editor type name.
    /// </summary>
    public override string EditorTypeName
    {
        get
        {
            return "CheckableSpinEdit";
        }
    }

    /// <summary>
	/// Gets or sets the maximum interval.
    /// </summary>
	public decimal MaxValue
    {
        get
        {
            return maxValue;
        }
        set
        {
            maxValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the minimum interval.
    /// </summary>
    public decimal MinValue
    {
        get
        {
            return minValue;
        }
        set
        {
            minValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the increment.
    /// </summary>
    public decimal Increment
    {
        get
        {
            return increment;
        }
        set
        {
            increment = value;
        }
    }
    /// <summary>
    /// Gets or sets the edit mask.
    /// </summary>
    public string EditMask
    {
        get
        {
            return editMask;
        }
        set
        {
            editMask = value;
        }
    }

    /// <summary>
    /// Gets the editor class information.
    /// </summary>
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
        get
        {
            return CustomEditInfo.CheckableSpinEditInfo;
        }
    }

    /// <summary>
    /// Copies item's property values to the current item.
    /// </summary>
    /// <param name="item">An item whose property values are to be copied.</param>
    public override void Assign(DevExpress.XtraEditors.Repository.RepositoryItem item)
    {
        this.BeginUpdate();
        try
        {
            base.Assign(item);
            // Spin settings are copied only from an item of this same type; other items copy only
            // base properties.
            if (item is RepositoryItemCheckableSpinEdit)
            {
                base.CheckStyle = ((RepositoryItemCheckableSpinEdit)item).CheckStyle;
                Increment = ((RepositoryItemCheckableSpinEdit)item).Increment;
                MinValue = ((RepositoryItemCheckableSpinEdit)item).MinValue;
                MaxValue = ((RepositoryItemCheckableSpinEdit)item).MaxValue;
                EditMask = ((RepositoryItemCheckableSpinEdit)item).EditMask;
            }
        }
        finally
        {
            this.EndUpdate();
        }
    }

    /// <summary>
    /// Gets the value state.
    /// </summary>
    /// <param name="val">The value.</param>
    /// <param name="allowGrayed">The value indicating is gray.</param>
    /// <returns>Returns the value state.</returns>
    protected override System.Windows.Forms.CheckState GetStateByValue(
        object val, bool allowGrayed)
    {
        // For a spin value only its check flag decides the state, so it is never grayed; other
        // values use the base rules.
        if (val is CheckableSpinEditValue)
        {
            if (!((CheckableSpinEditValue)val).CheckState)
            {
                return System.Windows.Forms.CheckState.Unchecked;
            }
            return System.Windows.Forms.CheckState.Checked;
        }
        return base.GetStateByValue(val, allowGrayed);
    }

    private decimal maxValue;
    private decimal minValue;
    private decimal increment;
    private string editMask;
}
