/*
 * Shows a wait form whose content is a single WaitControl; the form forwards Caption, Description
 * and button text to that control and re-raises its description link clicks as its own
 * DescriptionLinkClick event. The form sizes itself around the control: whenever the control's
 * size changes, the form is resized to the control plus the form's padding. The constructor turns
 * off the closing delay and the fade-in and fade-out effects.
 */
using System;
using DevExpress.Utils;

namespace Devart.Shell.Controls;

/// <summary>Represents the form that indicates a wait.</summary>
public class WaitForm : DevExpress.XtraWaitForm.WaitForm
{
    private System.ComponentModel.IContainer components;
    private WaitControl waitControl;

    /// <summary>Initializes a new instance of a class.</summary>
    public WaitForm()
    {
        // Must run first: it creates waitControl, which the following lines configure and
        // subscribe to.
        InitializeComponent();
        waitControl.SkinBackColor = SkinColors.Control;
        waitControl.SkinForeColor = SkinColors.ControlText;
        waitControl.DescriptionLinkClick += OnWaitControlDescriptionLinkClick;
        base.Properties.ClosingDelay = 0;
        base.Properties.UseFadeInEffect = false;
        base.Properties.UseFadeOutEffect = false;
    }

    /// <summary>Gets or sets caption.</summary>
    public string Caption
    {
        get
        {
            return waitControl.Caption;
        }
        set
        {
            waitControl.Caption = value;
        }
    }

    /// <summary>Gets or sets description.</summary>
    public string Description
    {
        get
        {
            return waitControl.Description;
        }
        set
        {
            waitControl.Description = value;
        }
    }

    /// <summary>Sets buttons.</summary>
    /// <param name="buttons">The array of buttons to set.</param>
    public void SetButtons(string[] buttons)
    {
        waitControl.SetButtons(buttons);
    }

    /// <summary>Occurs when a description link is clicked.</summary>
    public event DevExpress.Utils.HyperlinkClickEventHandler DescriptionLinkClick;

    private void OnWaitControlDescriptionLinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
    {
        // Re-raised with the wait control as sender, not this form; nothing happens when no
        // handler is attached.
        DescriptionLinkClick?.Invoke(sender, e);
    }

    private void OnWaitControlSizeChanged(object sender, EventArgs e)
    {
        // With the designer's 1-pixel padding and a 229x59 control, the control sits at (1, 1) and
        // the form becomes 231x61.
        waitControl.Location = new System.Drawing.Point(base.Padding.Left, base.Padding.Top);
        base.Width = waitControl.Width + base.Padding.Left + base.Padding.Right;
        base.Height = waitControl.Height + base.Padding.Top + base.Padding.Bottom;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.waitControl = new Devart.Shell.Controls.WaitControl();
        this.SuspendLayout();
        // 
        // waitControl
        // 
        this.waitControl.Active = true;
        this.waitControl.AutoSize = true;
        this.waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        this.waitControl.DrawBorder = false;
        this.waitControl.Location = new System.Drawing.Point(1, 1);
        this.waitControl.Margin = new System.Windows.Forms.Padding(0);
        this.waitControl.Name = "waitControl";
        this.waitControl.Padding = new System.Windows.Forms.Padding(15);
        this.waitControl.Size = new System.Drawing.Size(229, 59);
        this.waitControl.TabIndex = 3;
        this.waitControl.SizeChanged += new System.EventHandler(this.OnWaitControlSizeChanged);
        // 
        // WaitForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(223, 65);
        this.Controls.Add(this.waitControl);
        this.Name = "WaitForm";
        this.Padding = new System.Windows.Forms.Padding(1);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
