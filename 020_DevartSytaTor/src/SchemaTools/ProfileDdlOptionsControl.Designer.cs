using System.ComponentModel;

namespace Devart.SytaTor.SchemaTools;

public partial class ProfileDdlOptionsControl
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private IContainer components = null;
	/// <summary>
	/// Items are the IOptionGroup objects added in LoadToControls, and the selection handler casts
	/// them back.
	/// </summary>
	private DevExpress.XtraEditors.ComboBoxEdit cbOptionsProfile;
	/// <summary>
	/// Docked Fill with its own buttons hidden, so the page's apply and discard are the only commit
	/// path.
	/// </summary>
	private Devart.Shell.Controls.OptionsEditControl ddlOptionsControl;
	#region Component Designer generated code

	/// <summary>
	/// Initializes the component.
	/// Do not modify the contents of this method using the code editor.
	/// </summary>
	private void InitializeComponent() {
		this.cbOptionsProfile = new DevExpress.XtraEditors.ComboBoxEdit();
		this.ddlOptionsControl = new Devart.Shell.Controls.OptionsEditControl();
		((System.ComponentModel.ISupportInitialize)(this.cbOptionsProfile)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbOptionsProfile.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// cbOptionsProfile
		// 
		this.cbOptionsProfile.Location = new System.Drawing.Point(0, 0);
		this.cbOptionsProfile.Margin = new System.Windows.Forms.Padding(0);
		this.cbOptionsProfile.Name = "cbOptionsProfile";
		this.cbOptionsProfile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbOptionsProfile.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.cbOptionsProfile.Size = new System.Drawing.Size(175, 20);
		this.cbOptionsProfile.TabIndex = 1;
		this.cbOptionsProfile.SelectedIndexChanged += new System.EventHandler(this.cbOptionsProfile_SelectedIndexChanged);
		// 
		// ddlOptionsControl
		// 
		this.ddlOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.ddlOptionsControl.EnableDefaultButtons = false;
		this.ddlOptionsControl.HideSingleCategory = false;
		this.ddlOptionsControl.Location = new System.Drawing.Point(0, 0);
		this.ddlOptionsControl.Margin = new System.Windows.Forms.Padding(0);
		this.ddlOptionsControl.Name = "ddlOptionsControl";
		this.ddlOptionsControl.OptionsId = null;
		this.ddlOptionsControl.Padding = new System.Windows.Forms.Padding(0);
		this.ddlOptionsControl.ShowDescription = true;
		this.ddlOptionsControl.VisibleButtons = Devart.Shell.Controls.OptionsEditControl.DefaultButtons.None;
		this.ddlOptionsControl.Size = new System.Drawing.Size(560, 405);
		this.ddlOptionsControl.TabIndex = 2;
		// 
		// ProfileDdlOptionsControl
		// 
		this.Controls.Add(this.cbOptionsProfile);
		this.Controls.Add(this.ddlOptionsControl);
		this.Name = "ProfileDdlOptionsControl";
		this.Size = new System.Drawing.Size(560, 405);
		((System.ComponentModel.ISupportInitialize)(this.cbOptionsProfile.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbOptionsProfile)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion
}
