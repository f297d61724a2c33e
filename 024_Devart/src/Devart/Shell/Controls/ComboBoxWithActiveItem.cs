/*
 * Defines a combo-box editor and its repository item, built on the image-combo variant with an
 * active item. They differ from it by allowing text editing by default and by storing list items
 * exactly as given. Both classes return the shared ComboBoxClassInfo, which links the editor name
 * to the editor type, repository item type, view info, painter and accessibility type.
 */
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Accessibility;
using DevExpress.XtraEditors;
using Devart.Shell.Controls;

namespace Devart.Shell.Controls
{
	public class RepositoryItemComboBoxWithActiveItem : RepositoryItemImageComboBoxWithActiveItem
	{
		public RepositoryItemComboBoxWithActiveItem()
		{
			fTextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
		}

		protected override EditorClassInfo EditorClassInfo
		{
		  get
		  {
			return ComboBoxWithActiveItem.ComboBoxClassInfo;
		  }
		}
		/// <summary>
		/// The Standard default matches what the constructor sets, so designers treat Standard as
		/// unchanged.
		/// </summary>
		[DefaultValue(DevExpress.XtraEditors.Controls.TextEditStyles.Standard), DXCategory("Behavior")]
		public override DevExpress.XtraEditors.Controls.TextEditStyles TextEditStyle
		{
		  get { return base.TextEditStyle; }
		  set
		  {
			// If the value is unchanged, the setter returns early. Otherwise it writes the field
			// and raises both change notifications so the editor refreshes.
			if(TextEditStyle == value) return;
			this.fTextEditStyle = value;
			this.OnTextEditStyleChanged();
			this.OnPropertiesChanged();
		  }
		}

		/// <summary>
		/// Items are stored as passed, without being wrapped in a combo-box item object.
		/// </summary>
		protected override object CreateComboBoxItem(object item)
		{
			return item;
		}

	}

	/// <summary>
	/// Represents a combo box without addition 'selected but not active' state.
	/// </summary>
	public class ComboBoxWithActiveItem : ImageComboBoxWithActiveItem
	{

		public ComboBoxWithActiveItem() { }


		protected override EditorClassInfo EditorClassInfo
		{
		  get
		  {
			  return ComboBoxClassInfo;
		  }
		}

		public static EditorClassInfo ComboBoxClassInfo = new EditorClassInfo(
		  "ComboBoxWithActiveItem", 
		 typeof(ComboBoxWithActiveItem), 
		 typeof(RepositoryItemComboBoxWithActiveItem), 
		 typeof(ComboBoxViewInfo), 
		 new ButtonEditPainter(),
		 true, 
		 EditImageIndexes.ComboBoxEdit,
		 typeof(ComboBoxEditAccessible));

	}
}
