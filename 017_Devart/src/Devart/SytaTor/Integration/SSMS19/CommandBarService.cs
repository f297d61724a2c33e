/*
 * Gives the add-in a command bar and popup service whose members take no action. Adding bars,
 * combo boxes and controls, showing popups, updating controls, loading and unloading all return
 * without effect. Both indexers return null, and as a collection it reports zero items. Code that
 * loops over its command bars runs zero times.
 */
using Devart.Shell;
using System;
using System.Collections;
using System.Drawing;

namespace Devart.SytaTor.Integration.SSMS19
{
    sealed class CommandBarService : AddinPopupServiceBase, ICommandBarService, IService, ICollection, IEnumerable, IPopupService
    {
        public CommandBarService()
        {
        }

        public void AddBarComboBox(CommandBarControlType type, string barName, string name, string caption, int position, int width, bool editable)
        {
        }

        public void AddBarControl(CommandBarControlType type, string barName, string name, string caption, int position, CommandBarItemFlags flags)
        {
        }

        public void AddBarControl(CommandBarControlType type, string barName, string name, string caption, int position, string command)
        {
        }

        public void AddCommandBar(CommandBarType type, string barName, string name, string caption, int position, bool visible, string parentName, string group, Guid guid)
        {
        }

        public void ShowPopup(string name, Point location, ICommandTarget target)
        {
        }

        public void UpdateControls()
        {
        }

        public ICommandBar this[string name]
        {
            // Lookup by name gives null for every name, so any caller of this indexer receives
            // null.
            get { return null; }
        }

        public ICommandBar this[int index]
        {
            get { return null; }
        }

        public void Load()
        {
        }

        public void Unload()
        {
        }

        public void CopyTo(Array array, int index)
        {
        }

        public int Count
        {
            get { return 0; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // The instance itself is the lock object for ICollection synchronization.
            get { return this; }
        }

        public IEnumerator GetEnumerator()
        {
            // An empty ICommandBar array supplies an enumerator that ends at once, which agrees
            // with Count being zero.
            return new ICommandBar[0].GetEnumerator();
        }
    }
}
