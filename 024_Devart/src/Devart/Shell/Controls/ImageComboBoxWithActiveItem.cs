/*
 * Builds a combo box with an "active item": a single object, or a set of strings, that acts like a
 * command rather than a value. Picking it reverts the edit to its old value and raises
 * ActiveItemPressed. Items load lazily. InitializeObjects raises the cancellable Initialize event
 * and then fills Items from ObjectsGetter, but only when the list is active and not yet loaded, or
 * when ForceRefresh is set. Opening the popup and pressing Up or Down trigger that load. Clear
 * shrinks the list back to just the active entries and marks it unloaded. The editor keeps its
 * state on the repository item and forwards its properties and events to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Accessibility;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace Devart.Shell.Controls
{
    /// <summary>
    /// In the calls shown here only oldValue is passed, so ActiveItem stays null.
    /// </summary>
    public class ActiveItemPressedEventArgs : EventArgs
    {
        private object _oldValue;
        private object _activeItem;

        public ActiveItemPressedEventArgs(object oldValue, object activeItem = null)
        {
            _oldValue = oldValue;
            _activeItem = activeItem;
        }

        public object OldValue => _oldValue;

        public object ActiveItem => _activeItem;
    }

    public class RepositoryItemImageComboBoxWithActiveItem : RepositoryItemImageComboBox
	{
		/// <summary>
		/// These two objects are the keys under which Initialize and ActiveItemPressed handlers are
		/// stored in Events.
		/// </summary>
		private static readonly object initialize = new object();
		private static readonly object pressed = new object();

        private class ImageComboBoxItemCollection : DevExpress.XtraEditors.Controls.ImageComboBoxItemCollection
        {
            public ImageComboBoxItemCollection(RepositoryItemImageComboBox owner) : base(owner)
            {
            }

            /// <summary>
            /// Any object that is not already an ImageComboBoxItem is wrapped in one whose
            /// description is its ToString() and whose value is the object itself.
            /// </summary>
            public override int Add(object item)
            {
                var imageComboBoxItem = item as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
                if (imageComboBoxItem == null)
                    imageComboBoxItem = new DevExpress.XtraEditors.Controls.ImageComboBoxItem(item.ToString(), item);
                return base.Add(imageComboBoxItem);
            }

            public override int IndexOf(object item)
            {
                // When ValueIndexes has an entry for the object, the index of that entry is
                // returned; otherwise the base lookup is used.
                if (item != null && ValueIndexes.Contains(item))
                    return base.IndexOf(ValueIndexes[item]);
                return base.IndexOf(item);
            }
        }

        public RepositoryItemImageComboBoxWithActiveItem() : base()
		{
			// Both flags start true, so the first InitializeObjects call loads the list.
			IsActive = true;
            ForceRefresh = true;
		}

		object activeItem;

		public object ActiveItem
		{
			get
			{
				return activeItem;
			}
			set
			{
				activeItem = value;
				// Setting the active item discards the loaded items and leaves only the new active
				// entries, with Initialized false.
				Clear();
			}
		}

		/// <summary>
		/// When false, Clear adds no active entries, value changes are not intercepted, Up/Down get
		/// no special handling, and SetValue does no membership check.
		/// </summary>
		bool isActive;

		[DefaultValue(true)]
		public virtual bool IsActive
		{
			get
			{
				return isActive;
			}
			set
			{
				isActive = value;
			}
		}

		/// <summary>
		/// Set by InitializeObjects(getter) even when loading throws, because that happens in its
		/// finally block. Clear resets it.
		/// </summary>
		bool initialized;

		public bool Initialized
		{
			get
			{
				return initialized;
			}
			set
			{
				initialized = value;
			}
		}

		protected object SelectedItem
		{
			get
			{
				// With no owner editor, reads give null or -1 and writes are dropped.
				if (OwnerEdit == null)
					return null;
				return OwnerEdit.SelectedItem;
			}
			set
			{
				if (OwnerEdit != null)
					OwnerEdit.SelectedItem = value;
			}
		}

		protected int SelectedIndex
		{
			get
			{
				if (OwnerEdit == null)
					return -1;
                return OwnerEdit.SelectedIndex;
			}
			set
			{
				if (OwnerEdit != null)
					OwnerEdit.SelectedIndex = value;
			}
		}

        /// <summary>
        /// Passed to ObjectsGetter and cleared after every load, so it requests exactly one
        /// refresh. It also forces a load even when Initialized is true.
        /// </summary>
        bool forceRefresh;

        [DefaultValue(true)]
        public bool ForceRefresh
        {
            get
            {
                return forceRefresh;
            }
            set
            {
                forceRefresh = value;
            }
        }

		/// <summary>
		/// When false, the popup is made as wide as the editor.
		/// </summary>
		bool dynamicPopupWidth;

		[DefaultValue(false)]
		public bool DynamicPopupWidth
		{
			get
			{
				return dynamicPopupWidth;
			}
			set
			{
				dynamicPopupWidth = value;
			}
		}

        /// <summary>
        /// Receives the current ForceRefresh value and returns the objects to list after the active
        /// entries.
        /// </summary>
        [DefaultValue(null)]
        public Func<bool, ICollection> ObjectsGetter { get; set; }

        /// <summary>
        /// Called with (item, editor text) and tried before the default text matches in
        /// SelectItemByText.
        /// </summary>
        [DefaultValue(null)]
        public Func<object, string, bool> ItemsComparer { get; set; }

        private string Text
        {
            get
            {
                if (OwnerEdit == null)
                    return null;
                return OwnerEdit.Text;
            }
        }

        protected override EditorClassInfo EditorClassInfo => ImageComboBoxWithActiveItem.ImageComboBoxClassInfo;

        public event CancelEventHandler Initialize
		{
			add
			{
				Events.AddHandler(initialize, value);
			}
			remove
			{
				Events.RemoveHandler(initialize, value);
			}
		}

		public event EventHandler<ActiveItemPressedEventArgs> ActiveItemPressed
		{
			add
			{
				Events.AddHandler(pressed, value);
			}
			remove
			{
				Events.RemoveHandler(pressed, value);
			}
		}

		protected virtual object CreateComboBoxItem(object item)
		{
			return new DevExpress.XtraEditors.Controls.ImageComboBoxItem(item.ToString(), item);
		}

		protected override ComboBoxItemCollection CreateItemCollection()
		{
			return new ImageComboBoxItemCollection(this);
		}

		public void Clear()
		{
			Items.Clear();
			Initialized = false;
            if (ActiveItem != null && IsActive)
            {
                // A string active item is added as one entry, since string implements
                // IEnumerable<char>, not IEnumerable<string>. A string array or list adds one
                // entry per string.
                var enumerableItem = (ActiveItem as IEnumerable<string>);
                if (enumerableItem != null)
                {
                    foreach (var item in enumerableItem)
                        Items.Add(item);
                }
                else
                    Items.Add(ActiveItem);
            }
        }

        /// <summary>
        /// Runs an empty BeginUpdate/EndUpdate pair. OnEditValueChanging calls it when an
        /// active-item choice leaves the value unchanged.
        /// </summary>
        public void RefreshText()
        {
            BeginUpdate();
            EndUpdate();
        }

		public override void Assign(RepositoryItem item)
		{
			BeginUpdate();
			try
			{
				base.Assign(item);
				RepositoryItemImageComboBoxWithActiveItem source = (RepositoryItemImageComboBoxWithActiveItem)item;
				// The field is copied directly, so the ActiveItem setter's Clear does not run.
				// Handlers from the source's Events list are added to this item's. A source of any
				// other RepositoryItem type fails the cast.
				activeItem = source.activeItem;
				IsActive = source.IsActive;
				initialized = source.initialized;
                forceRefresh = source.forceRefresh;
				dynamicPopupWidth = source.dynamicPopupWidth;
                ObjectsGetter = source.ObjectsGetter;
                ItemsComparer = source.ItemsComparer;
                Events.AddHandler(initialize, source.Events[initialize]);
				Events.AddHandler(pressed, source.Events[pressed]);
			}
			finally
			{
				EndUpdate();
			}
		}

        protected virtual bool InitializeObjectsInternal()
        {
            // With no getter this reports success without loading, so Initialized stays false.
            return ObjectsGetter == null || InitializeObjects(ObjectsGetter);
        }

		public bool InitializeObjects(Func<bool, ICollection> objectsGetter)
		{
			// Clear runs first, so the active entries always precede the loaded objects.
			Clear();
            Items.BeginUpdate();
            try
            {
                foreach (object obj in objectsGetter(ForceRefresh))
                    Items.Add(obj);
            }
            catch (Exception e)
            {
                // A failed load is reported and returns false. The finally block still marks the
                // list initialized and clears ForceRefresh, so the load is not retried unless
                // ForceRefresh is set again.
                ServiceManager.HandleException(this, e);
                return false;
            }
            finally
            {
                Items.EndUpdate();
                SelectItemByText();
                ForceRefresh = false;
                Initialized = true;
            }
            return true;
		}

		/// <summary>
		/// With IsActive and Initialized, a value not in Items throws ArgumentException. With
		/// IsActive and not yet loaded, a new item is created and added so the value can be shown
		/// before the list loads. With IsActive false, a missing value selects null. A null value
		/// clears the list and the selection.
		/// </summary>
		public virtual void SetValue(object value)
		{
            if (value != null)
            {
                object item = null;
                var itemIndex = Items.IndexOf(value);
                if (itemIndex > -1)
                    item = Items[itemIndex];
                if (IsActive && Initialized && item == null)
                    throw new ArgumentException("Item was not found: " + value.ToString());
                if (IsActive && !Initialized)
                {
                    item = CreateComboBoxItem(value);
                    Items.Add(item);
                }
                SelectedItem = item;
            }
            else
            {
                Clear();
                SelectedItem = null;
            }
		}

        /// <summary>
        /// Does nothing for null or empty text. The first item accepted by ItemsComparer wins. If
        /// none matches, the text itself is selected when Items contains it. Otherwise the first
        /// item whose ToString() equals the text is selected.
        /// </summary>
        public void SelectItemByText()
        {
            var text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                if (ItemsComparer != null)
                {
                    for (var i = 0; i < Items.Count; i++)
                        if (ItemsComparer(Items[i], text))
                        {
                            SelectedIndex = i;
                            return;
                        }
                }
                if (Items.Contains(text))
                    SelectedItem = text;
                else
                    foreach (var item in Items)
                        if (item.ToString() == text)
                        {
                            SelectedItem = item;
                            return;
                        }
            }
        }

        public virtual bool InitializeObjects()
		{
		    // If no load is needed, Cancel stays false and the method reports success.
		    var args = new CancelEventArgs(false);

			if ((IsActive && !Initialized) || ForceRefresh)
			{
				RaiseInitialize(args);
				// A handler that sets Cancel skips the load, and the result is then false.
				if (!args.Cancel)
					args.Cancel = !InitializeObjectsInternal();
			}
		    return !args.Cancel;
        }

		public void RaiseActiveItemPressed(ActiveItemPressedEventArgs eventArgs)
		{
			// Handlers are called with GetEventSender() as the sender.
			var handler = (EventHandler<ActiveItemPressedEventArgs>)Events[pressed];
			if (handler != null)
				handler(GetEventSender(), eventArgs);
		}

		protected void RaiseInitialize(CancelEventArgs eventArgs)
		{
			CancelEventHandler handler = (CancelEventHandler)Events[initialize];
			if (handler != null)
				handler(GetEventSender(), eventArgs);
		}
	}

	public class ImageComboBoxWithActiveItem : ImageComboBoxEdit
	{
        /// <summary>
        /// Registration info that links this editor to its repository item, view info, painter and
        /// accessibility class; both the editor and the item return it.
        /// </summary>
        public static EditorClassInfo ImageComboBoxClassInfo = new EditorClassInfo("ImageComboBoxWithActiveItem", typeof(ImageComboBoxWithActiveItem), typeof(RepositoryItemImageComboBoxWithActiveItem), typeof(ImageComboBoxEditViewInfo), new DevExpress.XtraEditors.Drawing.ImageComboBoxEditPainter(), false, EditImageIndexes.ImageComboBoxEdit, typeof(ComboBoxEditAccessible));

		public ImageComboBoxWithActiveItem()
		{
			// By default an active-item press marks the list unloaded, so the next popup reloads
			// it.
			ClearOnActiveItem = true;
		}

		/// <summary>
		/// This and the next two properties only forward to the repository item.
		/// </summary>
		public bool Initialized
		{
			get
			{
				return Properties.Initialized;
			}
			set
			{
				Properties.Initialized = value;
			}
		}

        public bool ForceRefresh
        {
            get
            {
                return Properties.ForceRefresh;
            }
            set
            {
                Properties.ForceRefresh = value;
            }
        }

        public Func<bool, ICollection> ObjectsGetter
        {
            get
            {
                return Properties.ObjectsGetter;
            }
            set
            {
                Properties.ObjectsGetter = value;
            }
        }

        bool clearOnActiveItem;

		[DefaultValue(true)]
		public bool ClearOnActiveItem
		{
			get
			{
				return clearOnActiveItem;
			}
			set
			{
				clearOnActiveItem = value;
			}
		}

		/// <summary>
		/// When true, OnEditValueChanging raises no EditValueChanged and does no text refresh after
		/// reverting an active-item choice.
		/// </summary>
		bool useBinding;

		[DefaultValue(false)]
		public bool UseBinding
		{
			get
			{
				return useBinding;
			}
			set
			{
				useBinding = value;
			}
		}

		protected override EditorClassInfo EditorClassInfo => ImageComboBoxClassInfo;

		public override string EditorTypeName => "ImageComboBoxWithActiveItem";

		[
		DXCategory("Properties"),
		SmartTagSearchNestedProperties,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public new RepositoryItemImageComboBoxWithActiveItem Properties => base.Properties as RepositoryItemImageComboBoxWithActiveItem;

        public override object SelectedItem
        {
            get
            {
                // Returns the underlying Value when the lookup yields an ImageComboBoxItem, and
                // the raw object otherwise.
                var item = Properties.Items.GetItem(EditValue);
                if (item is DevExpress.XtraEditors.Controls.ImageComboBoxItem)
                    return item.Value;
                return item;
            }
            set
            {
                // Null clears the value. A value not present in Items is ignored, and an
                // ImageComboBoxItem is unwrapped to its Value.
                if (value == null)
                    EditValue = null;
                else
                    if (Properties.Items.Contains(value))
                    {
                        DevExpress.XtraEditors.Controls.ImageComboBoxItem item = value as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
                        if (item != null)
                            EditValue = item.Value;
                        else
                            EditValue = value;
                    }
            }
        }

        public override object EditValue
        {
            get
            {
                return base.EditValue;
            }
            set
            {
                // While loading, the value is stored as given. At other times an ImageComboBoxItem
                // is stored as its Value.
                if (IsLoading)
                    base.EditValue = value;
                else
                {
                    DevExpress.XtraEditors.Controls.ImageComboBoxItem item = value as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
                    if (item != null)
                        base.EditValue = item.Value;
                    else
                        base.EditValue = value;
                }
            }
        }

        /// <summary>
        /// When true, Up at the top of the list clears the selection instead of doing nothing.
        /// </summary>
        bool canBeEmpty;

		public bool CanBeEmpty
		{
			get
			{
				return canBeEmpty;
			}
			set
			{
				canBeEmpty = value;
			}
		}

		public override string Text
		{
			get
			{
				 return base.Text;
			}
			set
			{
                base.Text = value;
                // Re-selects the item matching the new text.
                Properties.SelectItemByText();
			}
		}

        protected override PopupBaseForm CreatePopupForm()
		{
			return new PopupImageComboBoxEditListBoxForm(this);
		}

		protected override Size CalcPopupFormSize()
		{
			Size size = base.CalcPopupFormSize();
			if (!Properties.DynamicPopupWidth)
				size.Width = Width;
			return size;
		}

		public override void ShowPopup()
        {
            // The popup stays closed when Initialize is cancelled or the load fails.
            if (Properties.InitializeObjects())
                base.ShowPopup();
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // With the Standard text style the keys are caught in preview; other styles use
            // ProcessKeyMessage below. Both apply only while IsActive.
            if (Properties.IsActive && Properties.TextEditStyle == TextEditStyles.Standard && ProcessDownUp(m))
                return true;
            return base.ProcessKeyPreview(ref m);
        }

        protected override bool ProcessKeyMessage(ref Message m)
        {
            if (Properties.IsActive && Properties.TextEditStyle != TextEditStyles.Standard && ProcessDownUp(m))
                return true;
            return base.ProcessKeyMessage(ref m);
        }

        protected virtual void OnActiveItemPressed(object oldValue, object newValue)
        {
            OnActiveItemPressed(oldValue);
        }

        protected virtual void OnActiveItemPressed(object oldValue)
        {
            // Either the list is marked for reload, or the selection is cleared, before handlers
            // run.
            if (ClearOnActiveItem)
                Initialized = false;
            else
                SelectedIndex = -1;
            Properties.RaiseActiveItemPressed(new ActiveItemPressedEventArgs(oldValue));
        }

		protected override void OnEditValueChanging(ChangingEventArgs e)
		{
			// When the new value is, or is among, the active entries, the change is cancelled and
			// the old value restored. EditValueChanged events are locked meanwhile, so the revert
			// raises none.
			if (Properties.IsActive)
				if ((Properties.ActiveItem != null) && (e.NewValue != null) && IsValueInActiveItem(e.NewValue))
				{
					e.Cancel = true;
					LockEditValueChanged();
					EditValue = e.OldValue;
					OnActiveItemPressed(e.OldValue, e.NewValue);
					UnLockEditValueChanged();
					// Unless UseBinding is set, EditValueChanged is raised if the value ended up
					// different from the old one, for example after a handler changed it or the
					// selection was cleared. Otherwise only the text is refreshed.
					if (!UseBinding)
						if (!Equals(EditValue, e.OldValue))
							OnEditValueChanged();
                        else
                            Properties.RefreshText();
				}
			// The base still runs, now with e.Cancel set.
			base.OnEditValueChanging(e);
		}

		protected bool IsValueInActiveItem(object value)
		{
            var enumerableActiveItems = Properties.ActiveItem as IEnumerable<string>;
            if (enumerableActiveItems == null)
                return Properties.ActiveItem == value;
            return enumerableActiveItems.Contains(value.ToString());
		}

        bool ProcessDownUp(Message m)
        {
            // Only message 0x100 with the popup closed is handled, and WParam is read as the key.
            if ((m.Msg == 0x100) && !IsPopupOpen)
            {
                Keys key = (Keys)(int)m.WParam;
                // Up or Down on an unloaded list loads it first.
                if (!Initialized)
                    if ((key == Keys.Down) || (key == Keys.Up))
                        Properties.InitializeObjects();
                if (Initialized)
                    if (key == Keys.Down && SelectedIndex == -1)
                    {
                        // Clear puts the active entries first, so with one active item index 0 is
                        // that item and Down starts at index 1. Returning true consumes the key.
                        SelectedIndex = 1;
                        return true;
                    }
                    else if (key == Keys.Up)
                        if (SelectedIndex == 1 || SelectedIndex == -1)
                        {
                            if (CanBeEmpty)
                                SelectedIndex = -1;
                            return true;
                        }
            }
            return false;
        }

		/// <summary>
		/// This and the following members forward to the repository item.
		/// </summary>
		public void SetValue(object value)
		{
			Properties.SetValue(value);
		}

        public void Clear()
        {
            Properties.Clear();
        }


        public event CancelEventHandler Initialize
        {
            add
            {
                Properties.Initialize += value;
            }
            remove
            {
                Properties.Initialize -= value;
            }
        }

        public event EventHandler<ActiveItemPressedEventArgs> ActiveItemPressed
		{
			add
			{
				Properties.ActiveItemPressed += value;
			}
			remove
			{
				Properties.ActiveItemPressed -= value;
			}
		}
	}
}
