using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

using Devart.Common;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Provides base repository item for Clob/Blob LobEdit
	/// </summary>
	public class RepositoryItemLobEdit : RepositoryItemBaseLobEdit, IRepositoryItemLobEdit, Devart.Shell.IPropertyProvider
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of RepositoryItemLobEdit
		/// </summary>
		public RepositoryItemLobEdit()
			: base()
		{
			InitButtons();
		}
		#endregion

		#region DevExpress-related implementation

		protected override bool ForceDisableButtonOnReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Creates instance of a corresponding LobEdit editor
		/// </summary>
		/// <returns>Editor instance</returns>
		public override DevExpress.XtraEditors.BaseEdit CreateEditor()
		{
			LobEdit le = (LobEdit)base.CreateEditor();
			RepositoryItemLobEdit rile = (RepositoryItemLobEdit) le.Properties;
			
			rile.ForceIconic = this.forceIconic;
			rile.DisplayIcon = this.displayIcon;
			rile.Encoding = this.encoding;
			// These settings apply to this item (the template), not to the cloned editor
			// properties.
			ShowPopupCloseButton = false;
			
			this.PopupFormMinSize = new Size(550, 200);
			return le;

		}

		bool allowFilter = true;

		/// <summary>
		/// Determines whether the editor is able to filter column cells
		/// </summary>
		/// <returns>Shows whether the column filtering is allowed</returns>
		public virtual bool AllowFilter
		{
			get 
			{
				return allowFilter;
			}
		}

		/// <summary>
		/// Gets a default lob data instance
		/// </summary>
		public override object DefaultLobData
		{
			get
			{
				// The lob instance comes from the editor class info, and the item's encoding is
				// applied to it each time it is read.
				Lob lob = (Lob) ((LobEditorClassInfo)EditorClassInfo).LobData;
				lob.Encoding = encoding;
				return lob;
			}
		}
		/// <summary>
		/// Sets the value of TextEditStyle by bypassing TextEditStylesChanged event firing
		/// </summary>
		/// <param name="style">Edit style</param>
		public void SilentSetTextEditStyle(TextEditStyles style)
		{
			if (fTextEditStyle == style)
				return;
			// Writes the field directly so that the public TextEditStyle setter's change handling
			// is skipped; only OnTextEditStyleChanged runs.
			fTextEditStyle = style;
			OnTextEditStyleChanged();
		}

		/// <summary>
		/// Allows clicks outside the popup while the main window is disabled
		/// </summary>
		protected override void RaisePopupAllowClick(PopupBaseEdit popupBaseEdit, PopupAllowClickEventArgs e)
		{
			base.RaisePopupAllowClick(popupBaseEdit, e);
			// When the main window is disabled, for example behind a modal dialog, clicks outside
			// still go to the popup rather than being blocked.
			e.Allow |= !UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle);
		}

		private void InitButtons()
		{
			// Uses the first button, so the base item must already have created one.
			this.Buttons[0].Kind = ButtonPredefines.Redo;
		}

		#endregion

		#region Visual Stuff
		/// <summary>
		/// Determines whether the editor is displayed as an icon
		/// </summary>
		public bool ForceIconic
		{
			get { return forceIconic; }
			set { forceIconic = value; }
		}

		protected bool forceIconic;

		/// <summary>
		/// Determines whether LobEdit must show its corresponding icon
		/// </summary>
		public bool DisplayIcon
		{
			get { return displayIcon; }
			set { displayIcon = value; }
		}

		protected bool displayIcon = true;

		#endregion

		#region IRepositoryItemLobEdit implementation
		ILobData IRepositoryItemLobEdit.DefaultLobData
		{
			get { return (ILobData)DefaultLobData; }
		}

		Encoding encoding = Encoding.Default;
		/// <summary>
		/// Charset used to
		///	<list type="bullet">
		///		<item>parse LOBs</item>
		///		<item>visualize data in data editor</item>
		///	</list>
		/// </summary>
		public Encoding Encoding
		{
			get { return encoding; } 
			set { encoding = value; }
		}


		/// <summary>
		/// Determines whether filtering is restricted for the editor
		/// </summary>
		public bool RestrictFiltering
		{
			get { return restrictFiltering; }
			set { restrictFiltering = value; }
		}
		bool restrictFiltering;

		#endregion

		#region IPropertyProvider implementation
		/// <summary>
		/// Gets a property by name mentioned in IPropertyProvider.GetProperty
		/// </summary>
		public virtual object GetProperty(string propertyName)
		{
			return null;
		}
		/// <summary>
		/// Determines whether the specified property name is available in IPropertyProvider.GetProperty
		/// </summary>
		public virtual bool IsPropertySupported(string propertyName)
		{
			return false;
		}
		/// <summary>
		/// Sets a property by name by bypassing IPropertyProvider.GetProperty
		/// </summary>
		public virtual void SetProperty(string propertyName, object value)
		{
		}
		#endregion
	}

	/// <summary>
	/// Represents a repository item for inline BlobEdit
	/// </summary>
	public class RepositoryItemBlobEdit: RepositoryItemLobEdit
	{
		/// <summary>
		/// Creates an instance of RepositoryItemBlobEdit object
		/// </summary>
		public RepositoryItemBlobEdit()
		{
			TextEditStyle = TextEditStyles.DisableTextEditor;
		}

		/// <summary>
		/// Gets in-place editor alias name (editor type)
		/// </summary>
		public override string EditorTypeName
		{
			get { return "BlobEdit";}
		}
		/// <summary>
		/// Gets the editor class info registered for this repository item
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.BlobInfo; }
		}

		/// <summary>
		/// Determines text representation of an item
		/// </summary>
		/// <param name="editValue">Edit value</param>
		/// <returns>Text display of an item</returns>
		public override string GetDisplayText(object editValue)
		{
			// In iconic mode a single space is returned instead of empty text, so the cell still
			// has display text while the icon is drawn.
			if (forceIconic && displayIcon)
				return " ";

			// Non-null binary values show no text; only null shows NullText.
			if (!IsNullValue(editValue))
				return string.Empty;

			return NullText;
		}
	}

	/// <summary>
	/// Represents a repository item for inline ClobEdit editor
	/// </summary>
	public class RepositoryItemClobEdit : RepositoryItemLobEdit
	{
		/// <summary>
		/// Gets in-place editor alias name (editor type)
		/// </summary>
		public override string EditorTypeName
		{
			get { return "ClobEdit";}
		}

		/// <summary>
		/// Casts to base implementation
		/// </summary>
		/// <param name="editValue">Edit value</param>
		/// <returns></returns>
		public bool PublishedIsNullValue(object editValue)
		{
			return IsNullValue(editValue);
		}

		/// <summary>
		/// Determines if the grid cell contains empty string
		/// </summary>
		/// <param name="editValue">Edit value</param>
		public virtual bool HasEmptyString(object editValue)
		{
			// editValue must not be null here; null and DBNull are ruled out by IsNullValue first.
			return !this.IsNullValue(editValue) && (editValue.ToString().Length == 0);
		}

		/// <summary>
		/// Determines a text representation of an item by its value
		/// </summary>
		/// <param name="editValue">Edit value</param>
		/// <returns>Edited item display</returns>
		public override string GetDisplayText(object editValue)
		{			
			if (IsNullValue(editValue))
				return NullText;

			// Null values still show NullText in iconic mode; only non-null values are hidden.
			if (forceIconic && displayIcon)
				return string.Empty;

			string str = editValue as string;

			if (str != null)
				return str;
			else
				return base.GetDisplayText(editValue);
		}

		/// <summary>
		/// Gets the editor class info registered for this repository item
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.ClobInfo; }
		}
	}
}
