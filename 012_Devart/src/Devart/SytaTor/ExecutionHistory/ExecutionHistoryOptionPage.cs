/*
 * Options page that edits the ExecutionHistoryOptions group through an embedded
 * ExecutionHistoryOptionView. LoadToControls opens an edit session on the group and hands the
 * edited group to the view; ApplyChanges or DiscardChanges then closes that session, committing or
 * not. The same group id string appears in OptionGroupId and in every session call and must stay
 * identical.
 */
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Devart.SytaTor.ExecutionHistory
{
  internal class ExecutionHistoryOptionPage : Shell.Controls.BaseOptionsControl
  {
    /// <summary>
    /// Group returned by StartEditGroup; replaced on each load and shared with the view.
    /// </summary>
    private IExecutionHistoryOptions executionHistoryOptions;

    private IContainer components = null;

    private ExecutionHistoryOptionView executionHistoryOptionView;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExecutionHistoryOptionPage()
    {
      InitializeComponent ();
    }

    public override bool CanResetPageDefaults
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return true;
      }
    }

    public override bool CustomResetPageDefault
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      { 
        return true;
      }
    }

    public override string OptionGroupId
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return "ExecutionHistoryOptions";
      }
    }

    public override string HelpKeyword
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return ExecutionHistoryHelpKeywords.ExecutionHistoryOptions;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadToControls()
    {
      base.LoadToControls();
      // Opens the edit session that ApplyChanges or DiscardChanges later finishes; the view writes
      // into this group object.
      executionHistoryOptions = (IExecutionHistoryOptions)ServiceManager.Options.StartEditGroup("ExecutionHistoryOptions");
      executionHistoryOptionView.LoadOptions(executionHistoryOptions);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ValidateControls()
    {
      // The view's ValidateControls runs for its own effects; the result returned comes from the
      // base class.
      executionHistoryOptionView.ValidateControls();
      return base.ValidateControls();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ApplyChanges()
    {
      base.ApplyChanges();
      // Passing true here and false in DiscardChanges is the only difference between the two
      // closing paths.
      ServiceManager.Options.FinishEditGroup("ExecutionHistoryOptions", true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DiscardChanges()
    {
      base.DiscardChanges();
      ServiceManager.Options.FinishEditGroup("ExecutionHistoryOptions", false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ResetPageToDefault(IOptionGroup optionGroup)
    {
      // Defaults are written into the passed group before the base reset and the view reload, so
      // the view shows default values; the group must implement IExecutionHistoryOptions or the
      // cast below throws.
      optionGroup.SetDefaults();
      base.ResetPageToDefault(optionGroup);
      executionHistoryOptionView.LoadOptions((IExecutionHistoryOptions)optionGroup);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the view fills the 634x407 page with no margin.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      this.executionHistoryOptionView = new ExecutionHistoryOptionView();
      this.SuspendLayout();
      this.executionHistoryOptionView.Dock = DockStyle.Fill;
      this.executionHistoryOptionView.Location = new Point(0, 0);
      this.executionHistoryOptionView.Margin = new Padding(0);
      this.executionHistoryOptionView.Name = "executionHistoryOptionView";
      this.executionHistoryOptionView.Size = new Size(634, 407);
      this.executionHistoryOptionView.TabIndex = 4;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.executionHistoryOptionView);
      this.Margin = new Padding(0);
      this.Name = "ExecutionHistoryOptionPage";
      this.Size = new Size(634, 407);
      this.ResumeLayout(false);
    }
  }
}
