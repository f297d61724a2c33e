/*
 * A popup-container editor item that lets handlers change the popup size through QueryPopupSize
 * and reports the size on close through PopupCloseSize. Assign copies both handler lists, so a
 * copied item keeps these subscribers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.SytaTor
{
    [ToolboxItem(false)]
    public class RepositoryItemBaseLobEdit : RepositoryItemPopupContainerEdit
    {
        public event EventHandler<SizeEventArgs> QueryPopupSize;
        /// <summary>
        /// A handler may replace Size; with no handler the given size comes back unchanged.
        /// </summary>
        internal Size OnQueryPopupSize(Size size)
        {
            SizeEventArgs args = new SizeEventArgs() {Size = size};
            if (QueryPopupSize != null)
                QueryPopupSize(this, args);
            return args.Size;
        }

        /// <summary>
        /// Defaults to null.
        /// </summary>
        virtual public object DefaultLobData
        {
            get { return null; }
        }

        public override void Assign(DevExpress.XtraEditors.Repository.RepositoryItem item)
        {
            // The cast throws if the item is of another type; the handlers are copied before
            // base.Assign runs.
            QueryPopupSize = ((RepositoryItemBaseLobEdit) item).QueryPopupSize;
            PopupCloseSize = ((RepositoryItemBaseLobEdit) item).PopupCloseSize;
            base.Assign(item);
        }

        public void OnPopupCloseSize(Size size)
        {
            if (PopupCloseSize != null)
                PopupCloseSize(this, size);
        }

        /// <summary>
        /// Occurs when the popup closes, passing its size.
        /// </summary>
        public event EventHandler<Size> PopupCloseSize;
    }

    public class SizeEventArgs : EventArgs
    {
        private Size _size;

        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }
}
