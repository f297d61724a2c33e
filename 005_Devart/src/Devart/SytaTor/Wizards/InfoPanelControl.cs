/*
 * Wraps one docked DevExpress label so a caller can show a single-line message with an icon to its
 * left, and Text and ImageIndex pass straight through to that label. The constructor builds the
 * label first and then links it to the shared image list, but only when an image repository
 * service is registered. Without that service, an ImageIndex can be set but no icon is drawn.
 */
using System.Drawing;

using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Represents a control that displays information.
	/// </summary>
	internal class InfoPanelControl : Shell.Controls.ScalableControl
	{
		/// <summary>
		/// Initializes a new instance of the InfoPanelControl class.
		/// </summary>
		public InfoPanelControl()
		{
			InitializeControls();
			// This must follow InitializeControls, because it dereferences lbInfo, which is null
			// until the label is created there.
			AttachToImageFactory();
		}

		/// <summary>
		/// Gets or sets the text displayed by the control.
		/// </summary>
		public override string Text
		{
			get { return lbInfo.Text; }
			set { lbInfo.Text = value; }
		}

		/// <summary>
		/// Gets or sets the index of the image shown by the control.
		/// </summary>
		public int ImageIndex
		{
			get { return lbInfo.Appearance.ImageIndex; }
			set { lbInfo.Appearance.ImageIndex = value; }
		}

		#region Implementation

		private void AttachToImageFactory()
		{
			if (!Shell.ServiceManager.IsServiceRegistered<Shell.IImageRepository>())
				return;
			// When no repository is registered the label keeps no image list, so ImageIndex values
			// assigned later show nothing.
			lbInfo.Appearance.ImageList = Shell.ServiceManager.Images.ImageList;
		}

		private void InitializeControls()
		{
			lbInfo = new LabelControl();
			this.SuspendLayout();
			// 
			// lbInfo
			// 
			this.lbInfo.Appearance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbInfo.Appearance.Options.UseImageAlign = true;
			this.lbInfo.Appearance.Options.UseTextOptions = true;
			this.lbInfo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.lbInfo.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			// NoWrap keeps the message on one line, so long text is clipped rather than wrapping.
			this.lbInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.lbInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbInfo.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
			this.lbInfo.Location = new System.Drawing.Point(0, 0);
			this.lbInfo.Margin = new System.Windows.Forms.Padding(0);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Padding = new System.Windows.Forms.Padding(4);
			this.lbInfo.Size = new System.Drawing.Size(363, 54);
			this.lbInfo.TabIndex = 1;
			// 
			// InfoPanelControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lbInfo);
			this.Name = "InfoPanelControl";
			this.Size = new System.Drawing.Size(363, 54);
			this.ResumeLayout(false);
		}

		private LabelControl lbInfo;

		#endregion Implementation
	}
}
