/*
 * Hosts an ExecutionHistoryView that fills the whole tool window, and hands it the window's
 * shortcut context and command updates and invocations. The attribute registers the window under
 * the ExecutionHistory feature, with a caption resource from ExecutionHistorySR.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;
using Devart.SytaTor.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Controls;
namespace Devart.SytaTor.ExecutionHistory
{
  #region Window Registration

  [ToolWindow( Id = "F89B10A0-567A-469F-A0E6-ED97FDF4A36B"
    , ImageId = 1102
    , Name = "ExecutionHistoryCaption"
    , Resource = typeof( ExecutionHistorySR )
    , Feature = "ExecutionHistory" )]

  #endregion

  public class ExecutionHistoryToolWindowControl: ToolWindowControl
  {
    private System.ComponentModel.IContainer components;
    private ExecutionHistoryView executionHistoryView;

    public ExecutionHistoryToolWindowControl()
    {
      // Builds the child view. executionHistoryView is only assigned here, so the members that
      // forward to it depend on this call running first.
      InitializeComponent();
    }

    public override string ShortcutContext
    {
      get { return executionHistoryView.ShortcutContext; }
    }

    /// <summary>
    /// The view is asked first; its result decides whether the base implementation is consulted.
    /// </summary>
    public override CommandStatus UpdateCommand( ICommand command, object instance )
    {
      var commandStatus = executionHistoryView.UpdateCommand( command, instance );

      if(commandStatus != default( CommandStatus ))
        return base.UpdateCommand( command, instance );

      return commandStatus;
    }

    public override CommandStatus InvokeCommand( ICommand command, object instance )
    {
      var commandStatus = executionHistoryView.InvokeCommand(command, instance);

      if (commandStatus != default( CommandStatus ))
        return base.InvokeCommand(command, instance);

      return commandStatus;
    }

    /// <summary>
    /// Only the designer container is disposed here; the view is disposed as a child control by the
    /// base class.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.executionHistoryView = new ExecutionHistoryView();
      this.SuspendLayout();
      // 
      // executionHistoryView
      // 
      this.executionHistoryView.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // ExecutionHistoryToolWindowControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this.executionHistoryView );
      this.Name = "ExecutionHistoryToolWindowControl";
      this.Size = new System.Drawing.Size( 618, 373 );
      this.ResumeLayout( false );
    }
  }
}
