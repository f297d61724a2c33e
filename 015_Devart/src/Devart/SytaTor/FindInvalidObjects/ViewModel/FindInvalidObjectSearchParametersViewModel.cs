/*
 * Builds a two-level checkbox tree of object types, with categories over individual types, and
 * keeps it in step with the type list held by FindInvalidObjectParameters. InitializeObjectType
 * fills the tree from a category-to-types dictionary, ticking each type already in the parameters'
 * list, and then derives each category's state from its children. UpdateObjectType later writes
 * the ticked types back into that list and recomputes SelectAllTypes. SelectAllTypes starts as
 * Checked, so the first InitializeObjectType selects every type; Indeterminate keeps the previous
 * selection when the tree is rebuilt later.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
	/// <summary>
	/// A tree node: either a category whose SubObjects are its types, or a type whose SubObjects
	/// list stays empty.
	/// </summary>
	internal class ObjectTypeViewModelItem
	{
		public ObjectTypeViewModelItem(string type, string displayName, int imageIndex, CheckState checkBoxState = CheckState.Unchecked)
		{
			DisplayName = displayName;
			Type = type;
			ImageIndex = imageIndex;
			CheckBoxState = checkBoxState;
			SubObjects = new List<ObjectTypeViewModelItem>();
		}

		public CheckState CheckBoxState { get; set; }

		public string DisplayName { get; private set; }

		public string Type { get; private set; }

		public int ImageIndex { get; private set; }

		public ICollection<ObjectTypeViewModelItem> SubObjects { get; private set; }
	}

	internal class ObjectTypesSelectionViewModel : INotifyPropertyChanged
	{
		public ObjectTypesSelectionViewModel(FindInvalidObjectParameters parameters)
		{
			Parameters = parameters;
			// ObjectTypesItems is the collection returned here; UpdateObjectType clears it and
			// refills it, and ToolTip reads from it.
			this.ObjectTypesItems = parameters.ObjectTypes;
			SubObjects = new List<ObjectTypeViewModelItem>();
			SelectAllTypes = CheckState.Checked; 
		}

		public CheckState SelectAllTypes
		{
			get { return _selectAllTypes; }
			private set
			{
				_selectAllTypes = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("SelectAllTypes"));
			}
		}

		public ICollection<ObjectTypeViewModelItem> SubObjects { get; private set; } 

		/// <summary>
		/// When every type is ticked, the tooltip is a single resource string; otherwise it is the
		/// localized names of the selected types joined with "; ", so two types A and B give "A; B"
		/// and an empty selection gives an empty string. This property raises no change
		/// notification of its own.
		/// </summary>
		public string ToolTip
		{
			get
			{
				if(SelectAllTypes == CheckState.Checked)
					return CommonServicesSR.SqlSearchObjectTypesString;

				StringBuilder toolTip = new StringBuilder();
				foreach (string objectTypeString in ObjectTypesItems)
				{
					toolTip.AppendFormat(toolTip.Length == 0 ? "{0}" : "; {0}", SytaTorUtils.GetStringResourceByType(objectTypeString, true));
				}

				return toolTip.ToString();
			}
		}

		/// <summary>
		/// Rebuilds the selected list from ticked type nodes only; the states of the category nodes
		/// are ignored.
		/// </summary>
		public void UpdateObjectType()
		{
			ObjectTypesItems.Clear();

			bool uncheckedItemFound = false;
			foreach (ObjectTypeViewModelItem mainItem in SubObjects)
			{
				foreach (ObjectTypeViewModelItem subItem in mainItem.SubObjects)
				{
					if (subItem.CheckBoxState == CheckState.Checked)
						ObjectTypesItems.Add(subItem.Type);
					else
						uncheckedItemFound = true;
				}				
			}

			// Some ticked and some not gives Indeterminate, none ticked gives Unchecked, and all
			// ticked gives Checked; a tree with no type nodes at all gives Indeterminate.
			if (uncheckedItemFound)
				SelectAllTypes = (ObjectTypesItems.Count > 0) ? CheckState.Indeterminate : CheckState.Unchecked;
			else
				SelectAllTypes = (ObjectTypesItems.Count > 0) ? CheckState.Checked : CheckState.Indeterminate;
		}

		public void InitializeObjectType(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> objectCasteogories )
		{
			// Checked and Unchecked let the old list be discarded, while Indeterminate keeps it so
			// the existing ticks survive the rebuild.
			if (SelectAllTypes == CheckState.Checked || SelectAllTypes == CheckState.Unchecked)
				Parameters.ObjectTypes.Clear();

			SubObjects.Clear();

			foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>> category in objectCasteogories)
			{
				ObjectTypeViewModelItem categoryItem = new ObjectTypeViewModelItem(category.Key,
					SytaTorUtils.GetStringResourceByType(category.Key, true),
					ServiceManager.Images.GetImageIndex(SytaTorUtils.GetImageByTypeCollection(category.Key + "Folder"), SkinColors.MainColor),
					CheckState.Unchecked);

				SubObjects.Add(categoryItem);

				// When all types are selected, each type of the category is added before its nodes
				// are created, so the Contains check below ticks every one of them.
				if (SelectAllTypes == CheckState.Checked)
				{
					Parameters.ObjectTypes.AddRange(category.Value.ToArray());
				}

				foreach (string type in category.Value)
				{
					categoryItem.SubObjects.Add(new ObjectTypeViewModelItem(type,
						SytaTorUtils.GetStringResourceByType(type, true),
						ServiceManager.Images.GetImageIndex(SytaTorUtils.GetImageByType(type), SkinColors.MainColor),
						(Parameters.ObjectTypes.Contains(type))
							? CheckState.Checked
							: CheckState.Unchecked));
				}
			}

			// Category states are computed only after all type nodes exist.
			foreach (ObjectTypeViewModelItem objectType in SubObjects)
			{
				objectType.CheckBoxState = GetCheckStateCheckBox(objectType.SubObjects);
			}
		}

		/// <summary>
		/// Indeterminate children count as neither ticked nor unticked: children that are Checked
		/// and Unchecked give Indeterminate, all Checked gives Checked, and an empty list gives
		/// Unchecked.
		/// </summary>
		private CheckState GetCheckStateCheckBox(ICollection<ObjectTypeViewModelItem> subObjects)
		{
			bool hasCheckedState = false;
			bool hasUnCheckedState = false;

			foreach (ObjectTypeViewModelItem objectType in subObjects)
			{
				if (objectType.CheckBoxState == CheckState.Checked)
					hasCheckedState = true;
				else if (objectType.CheckBoxState == CheckState.Unchecked)
					hasUnCheckedState = true;
			}	

			if (hasCheckedState)
			{
				if (hasUnCheckedState)
					return CheckState.Indeterminate;

				return CheckState.Checked;
			}

			return CheckState.Unchecked;
		}

		/// <summary>
		/// Raised only by the SelectAllTypes setter.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#region private properties

		private FindInvalidObjectParameters Parameters { get; set; }

		private ICollection<string> ObjectTypesItems { get; set; }

		#endregion // private properties

		#region private fields

		private CheckState _selectAllTypes;

		#endregion
	}
}
