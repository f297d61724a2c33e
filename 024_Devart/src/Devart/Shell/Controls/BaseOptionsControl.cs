using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell.Common;
using System.Drawing;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// The base class for implementing IOptionPage implementations in Shell UI Controls.
	/// </summary>
	public class BaseOptionsControl : ScalableControl, IOptionPage
	{
		#region Statics

		private static Size defaultPageSize = Size.Empty;

		/// <summary>
		/// Determines default page size based on runtime style and IDE used.
		/// </summary>
		public static Size DefaultPageSize
		{
			get
			{
				if (defaultPageSize != Size.Empty)
					return defaultPageSize;

				IShell shell = ServiceManager.GetService<IShell>();
				if (shell != null && shell.IdeType == IdeType.Vsx)
				{
					if (Common.Utils.WinUtils.GetWinCurrentTheme() == Common.Utils.WinUtils.AppStyleType.XPTHEMES)
						defaultPageSize = new Size(460, 334);
					else
						defaultPageSize = new Size(400, 289);
				}
				else
					defaultPageSize = new Size(408, 292);

				return defaultPageSize;
			}
		}
		#endregion

		protected bool loading;

		public BaseOptionsControl()
		{
			Font = VisualStyleConstants.FontUI;
			Size = DefaultPageSize;
			Margin = new Padding(0);
		}

		/// <summary>
		/// The F1 help topic for the page.
		/// </summary>
		public virtual string HelpKeyword
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Determines if option page is available in a current context.
		/// </summary>
		public virtual bool IsPageAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Additional notification information visible at the top of a page.
		/// </summary>
		public virtual string NotificationText
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// A flag that determines whether the standard Reset button will be available for page.
		/// </summary>
		public virtual bool CanResetPageDefaults
		{
			get { return false; }
		}

		/// <summary>
		/// The path that identifies the group under which the new page will be placed in Options dialog.
		/// The path should begin with the "/" character, for example: "/Options/Editor/General"
		/// </summary>
		public virtual string OptionGroupId
		{
			get { return null; }
		}

		/// <summary>
		/// When set to <c>True</c> tells IDE to hide default Reset button, and show it's own reset button.
		/// </summary>
		/// <remarks>This property treated by VS.NET only and can be used to emulate resetting option items on dialog controls.</remarks>
		public virtual bool CustomResetPageDefault
		{
			get { return false; }
		}

		/// <summary>
		/// All the options (each option is identified its key) defined on a page.
		/// </summary>
		public virtual IEnumerable<string> PageOptions
		{
			get { return null; }
		}

		public virtual void UpdateFromGroup(IOptionGroup group)
		{
		}


		public virtual void LoadToControls()
		{
		}

		public virtual void LoadToControls(IOptionGroup optionGroup)
		{
		}

		public virtual void NavigateToItem(string itemPath)
		{
			string[] items = itemPath.Split('\\');
			Control ctrl = this;
			foreach (string item in items)
			{
				bool found = false;
				foreach (Control control in ctrl.Controls)
				{
					if (!string.IsNullOrEmpty(control.Name) && 
						control.Name.Equals(item, StringComparison.CurrentCultureIgnoreCase))
					{
						ctrl = control;
						found = true;
						break;
					}
				}
				if (!found)
				{
					ctrl = null;
					break;
				}
			}
			if (ctrl != null)
			{
				ctrl.Select();
				ctrl.Focus();
			}
		}

		/// <summary>
		/// Applies the changes made in the page.
		/// Called sequentially for every page to visit by the dialog container.
		/// </summary>
		public virtual void ApplyChanges()
		{
		}

		/// <summary>
		/// Discards any page modifications. The selected value is reset to the value retrieved by the client.
		/// Called at the time when the selection moves from the page, or when the parent dialog is closing and the user has chosen Cancel.
		/// </summary>
		public virtual void DiscardChanges()
		{
		}

		/// <summary>
		/// Checks whether page controls have valid values.
		/// </summary>
		/// <returns>True when all controls operator correctly with their valid values, false otherwise.</returns>
		public virtual bool ValidateControls()
		{
			return true;
		}

		/// <summary>
		/// Called before changes need to be applied.
		/// </summary>
		/// <param name="owner">A <see cref="IWin32Window"/> that specifies the owner of window that shows before applying changes.</param>
		/// <returns><c>False</c> if changes should not be applied.</returns>
		public virtual bool BeforeApplyChanges(IWin32Window owner)
		{
			return true;
		}

		/// <summary>
		/// Called before changes need to be discarded.
		/// </summary>
		/// <param name="owner">A <see cref="IWin32Window"/> that specifies the owner of window that shows before discarding changes.</param>
		/// <returns><c>False</c> if changes should not be discarded.</returns>
		public virtual bool BeforeDiscardChanges(IWin32Window owner)
		{
			return true;
		}

		/// <summary>
		/// Called before resetting current page to default values.
		/// </summary>
		/// <param name="optionGroup">The option group being reset.</param>
		public virtual void ResetPageToDefault(IOptionGroup optionGroup)
		{
		}
	}
}
