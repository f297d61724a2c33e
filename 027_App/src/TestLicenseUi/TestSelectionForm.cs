/*
 * Lets the user pick a test license state: a radio button chooses the edition and a button chooses
 * the state. OnClickButton combines the two into one LicenseState, stores it and closes the form,
 * after which the caller reads GetSelectedLicense. Captions are set in the constructor because
 * InitializeComponent leaves them blank.
 */
using bc;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TestLicenseUi
{
  internal class TestSelectionForm : Form
  {
    /// <summary>
    /// Keeps default(LicenseState) when the form is closed without clicking one of the buttons.
    /// </summary>
    private LicenseState selectedLicense;
    private IContainer components;
    private TableLayoutPanel tlpLayout;

    private Label label1;

    /// <summary>
    /// The three radio buttons sit in the same inner panel, so they form one group; rbEnt starts
    /// checked, so Ent is chosen unless the user changes it.
    /// </summary>
    private RadioButton rbEnt;

    private RadioButton rbPro;

    private RadioButton rbStd;

    private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// All five buttons share OnClickButton as their Click handler, which tells them apart by
        /// reference.
        /// </summary>
        private Button btnTrial;

        private Button btnTrialExpired;

        private Button btnLicensed;

        private Button btnUnlimited;

        private Button btnSubscriptionExpired;
    /// <summary>
    /// Initializes a new instance of the <see cref="TestSelectionForm" /> class.
    /// </summary>
    public TestSelectionForm()
    {
      // Must run first, because the controls are created there; setting Text before it would hit
      // null fields.
      this.InitializeComponent();
      this.rbEnt.Text = "Ent";
      this.rbPro.Text = "Pro";
      this.rbStd.Text = "Std";
      this.label1.Text = "TEST LICENSE";
      this.btnTrial.Text = "Trial 6 days left";
      this.btnTrialExpired.Text = "Trial expired";
      this.btnUnlimited.Text = "Unlimited";
      this.btnSubscriptionExpired.Text = "Subscription Expired";
      this.btnLicensed.Text = "Licensed";
      this.Text = "Test TRIAL";
    }

    /// <summary>
    /// Gets the test license selection result.
    /// </summary>
    public LicenseState GetSelectedLicense()
    {
      return this.selectedLicense;
    }

    /// <summary>
    /// Sets the test license selection result.
    /// </summary>
    private void SetSelectedLicense(LicenseState value)
    {
      this.selectedLicense = value;
    }

    /// <summary>
    /// Handles Click events for buttons.
    /// </summary>
    private void OnClickButton(object sender, EventArgs e)
    {
      // The sender is compared by reference with each button field: the outer branch picks the
      // state and the inner one picks the edition. Example: Unlimited with Pro checked stores
      // ValidProUnlim.
      if(sender == this.btnTrial)
      {
        // If no radio button were checked, no inner branch would match and the previous selection
        // would be kept.
        if(this.rbEnt.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialEntLicense);
        }
        else if(this.rbPro.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialProLicense);
        }
        else if(this.rbStd.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialStdLicense);
        }
      }
      else if(sender == this.btnTrialExpired)
      {
        if(this.rbEnt.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialExpiredEntLicense);
        }
        else if(this.rbPro.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialExpiredProLicense);
        }
        else if(this.rbStd.Checked)
        {
          this.SetSelectedLicense(LicenseState.TrialExpiredStdLicense);
        }
      }
      else if(sender == this.btnLicensed)
      {
        if(this.rbEnt.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidEnt);
        }
        else if(this.rbPro.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidPro);
        }
        else if(this.rbStd.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidStd);
        }
      }
      else if(sender == this.btnUnlimited)
      {
        if(this.rbEnt.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidEntUnlim);
        }
        else if(this.rbPro.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidProUnlim);
        }
        else if(this.rbStd.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidStdUnlim);
        }
      }
      else if(sender == this.btnSubscriptionExpired)
      {
        if(this.rbEnt.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidEntSubscriptionExpired);
        }
        else if(this.rbPro.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidProSubscriptionExpired);
        }
        else if(this.rbStd.Checked)
        {
          this.SetSelectedLicense(LicenseState.ValidStdSubscriptionExpired);
        }
      }
      // Runs for every sender, so the form closes after any handled click; the choice is already
      // stored by then, so GetSelectedLicense is valid once the form has closed.
      base.Close();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is disposed only on explicit disposal; the finalizer path, with disposing
      // false, leaves managed objects alone.
      if(disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.rbEnt = new System.Windows.Forms.RadioButton();
            this.rbPro = new System.Windows.Forms.RadioButton();
            this.rbStd = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.btnLicensed = new System.Windows.Forms.Button();
            this.btnTrial = new System.Windows.Forms.Button();
            this.btnTrialExpired = new System.Windows.Forms.Button();
            this.btnUnlimited = new System.Windows.Forms.Button();
            this.btnSubscriptionExpired = new System.Windows.Forms.Button();
            this.tlpLayout.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpLayout
            // 
            this.tlpLayout.AutoSize = true;
            this.tlpLayout.ColumnCount = 2;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tlpLayout.Controls.Add(this.label1, 0, 0);
            this.tlpLayout.Controls.Add(this.btnLicensed, 0, 5);
            this.tlpLayout.Controls.Add(this.btnTrial, 0, 2);
            this.tlpLayout.Controls.Add(this.btnTrialExpired, 1, 2);
            this.tlpLayout.Controls.Add(this.btnUnlimited, 0, 6);
            this.tlpLayout.Controls.Add(this.btnSubscriptionExpired, 1, 6);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(32, 32);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 7;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.Size = new System.Drawing.Size(289, 351);
            this.tlpLayout.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tlpLayout.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.rbEnt, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rbPro, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.rbStd, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 36);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(171, 33);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // rbEnt
            // 
            this.rbEnt.AutoSize = true;
            this.rbEnt.Checked = true;
            this.rbEnt.Location = new System.Drawing.Point(8, 8);
            this.rbEnt.Margin = new System.Windows.Forms.Padding(8);
            this.rbEnt.Name = "rbEnt";
            this.rbEnt.Size = new System.Drawing.Size(41, 17);
            this.rbEnt.TabIndex = 7;
            this.rbEnt.TabStop = true;
            this.rbEnt.UseVisualStyleBackColor = true;
            // 
            // rbPro
            // 
            this.rbPro.AutoSize = true;
            this.rbPro.Location = new System.Drawing.Point(65, 8);
            this.rbPro.Margin = new System.Windows.Forms.Padding(8);
            this.rbPro.Name = "rbPro";
            this.rbPro.Size = new System.Drawing.Size(41, 17);
            this.rbPro.TabIndex = 7;
            this.rbPro.TabStop = true;
            this.rbPro.UseVisualStyleBackColor = true;
            // 
            // rbStd
            // 
            this.rbStd.AutoSize = true;
            this.rbStd.Location = new System.Drawing.Point(122, 8);
            this.rbStd.Margin = new System.Windows.Forms.Padding(8);
            this.rbStd.Name = "rbStd";
            this.rbStd.Size = new System.Drawing.Size(41, 17);
            this.rbStd.TabIndex = 7;
            this.rbStd.TabStop = true;
            this.rbStd.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tlpLayout.SetColumnSpan(this.label1, 2);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Margin = new System.Windows.Forms.Padding(8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 20);
            this.label1.TabIndex = 5;
            // 
            // btnLicensed
            // 
            this.btnLicensed.Location = new System.Drawing.Point(8, 121);
            this.btnLicensed.Margin = new System.Windows.Forms.Padding(8);
            this.btnLicensed.Name = "btnLicensed";
            this.btnLicensed.Size = new System.Drawing.Size(112, 28);
            this.btnLicensed.TabIndex = 2;
            this.btnLicensed.UseVisualStyleBackColor = true;
            this.btnLicensed.Click += new System.EventHandler(this.OnClickButton);
            // 
            // btnTrial
            // 
            this.btnTrial.Location = new System.Drawing.Point(8, 77);
            this.btnTrial.Margin = new System.Windows.Forms.Padding(8);
            this.btnTrial.Name = "btnTrial";
            this.btnTrial.Size = new System.Drawing.Size(112, 28);
            this.btnTrial.TabIndex = 2;
            this.btnTrial.UseVisualStyleBackColor = true;
            this.btnTrial.Click += new System.EventHandler(this.OnClickButton);
            // 
            // btnTrialExpired
            // 
            this.btnTrialExpired.Location = new System.Drawing.Point(136, 77);
            this.btnTrialExpired.Margin = new System.Windows.Forms.Padding(8);
            this.btnTrialExpired.Name = "btnTrialExpired";
            this.btnTrialExpired.Size = new System.Drawing.Size(112, 28);
            this.btnTrialExpired.TabIndex = 2;
            this.btnTrialExpired.UseVisualStyleBackColor = true;
            this.btnTrialExpired.Click += new System.EventHandler(this.OnClickButton);
            // 
            // btnUnlimited
            // 
            this.btnUnlimited.Location = new System.Drawing.Point(8, 165);
            this.btnUnlimited.Margin = new System.Windows.Forms.Padding(8);
            this.btnUnlimited.Name = "btnUnlimited";
            this.btnUnlimited.Size = new System.Drawing.Size(112, 28);
            this.btnUnlimited.TabIndex = 2;
            this.btnUnlimited.UseVisualStyleBackColor = true;
            this.btnUnlimited.Click += new System.EventHandler(this.OnClickButton);
            // 
            // btnSubscriptionExpired
            // 
            this.btnSubscriptionExpired.Location = new System.Drawing.Point(136, 165);
            this.btnSubscriptionExpired.Margin = new System.Windows.Forms.Padding(8);
            this.btnSubscriptionExpired.Name = "btnSubscriptionExpired";
            this.btnSubscriptionExpired.Size = new System.Drawing.Size(129, 28);
            this.btnSubscriptionExpired.TabIndex = 2;
            this.btnSubscriptionExpired.UseVisualStyleBackColor = true;
            this.btnSubscriptionExpired.Click += new System.EventHandler(this.OnClickButton);
            // 
            // TestSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(353, 415);
            this.Controls.Add(this.tlpLayout);
            this.Name = "TestSelectioForm";
            this.Padding = new System.Windows.Forms.Padding(32);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
  }
}
