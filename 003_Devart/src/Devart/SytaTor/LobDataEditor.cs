/*
 * Binds a view model to one ILobData. SetData moves the ValueChanged subscription to the new data
 * and reloads, and each later change of the value reloads again. Loading calls the subclass
 * OnLoadData. A LobFormatException marks the editor as not loaded, so GetView returns a
 * placeholder view instead of the subclass view. StatusText is announced after every load that
 * completes.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using System;

    internal abstract class LobDataEditor : LobEditorBase
    {
        private ILobData lobData;
        protected abstract PL7 View
        {
            get;
        }
        public abstract void ApplyChanges();
        public override LobFormat CurrentFormat
        {
            get
            {
                return this.LobData?.DetectedFormat ?? LobFormat.Undefined;
            }
        }
        public virtual String StatusText
        {
            get
            {
                // The comparison with true also covers null data, which has no known size.
                if (this.LobData?.IsKnownSize != true)
                {
                    return this.FormatTypeStatus(this.NativeFormat);
                }

                return this.FormatStatus(this.DataSize, this.NativeFormat);
            }
        }
        /// <summary>
        /// Starts true, so an editor with no data set yet returns its own view.
        /// </summary>
        private Boolean isLoaded = true;
        public virtual Boolean IsLoaded
        {
            get
            {
                return this.isLoaded;
            }

            private set
            {
                this.isLoaded = value;
            }
        }
        public override Boolean IsEmpty
        {
            get
            {
                return this.DataSize == 0;
            }
        }
        protected ILobData LobData
        {
            get
            {
                return this.lobData;
            }

            private set
            {
                this.lobData = value;
            }
        }
        private Int64 DataSize
        {
            get
            {
                return this.LobData?.Size ?? 0;
            }
        }
        public override void CopyToClipboard()
        {
            v4z.ISv(this.LobData, this.NativeFormat);
        }
        protected virtual Object GetFormattedValue()
        {
            return this.LobData?.GetFormattedValue(this.NativeFormat) ?? String.Empty;
        }
        public override PL7 GetView()
        {
            if (!this.IsLoaded)
            {
                return this.placeholderView.Value;
            }

            return this.View;
        }
        public override void Clear()
        {
            this.SetData(null);
        }
        public void SetData(ILobData data)
        {
            if (this.LobData != null)
            {
                // Detaching first keeps changes to the previous data from reloading this editor.
                this.LobData.ValueChanged -= new EventHandler(this.OnLobValueChanged);
            }

            this.LobData = data;
            if (this.LobData != null)
            {
                this.LobData.ValueChanged += new EventHandler(this.OnLobValueChanged);
            }

            this.LoadData();
        }
        private void LoadData()
        {
            try
            {
                this.OnLoadData();
                // With null data, as after Clear, IsLoaded is false even when OnLoadData succeeds.
                this.IsLoaded = this.LobData != null;
            }
            catch (LobFormatException)
            {
                // Only LobFormatException is caught; other exceptions leave IsLoaded unchanged and
                // skip the StatusText notification.
                this.IsLoaded = false;
            }

            this.OnPropertyChanged("StatusText");
        }
        private void OnLobValueChanged(Object sender, EventArgs args)
        {
            this.LoadData();
        }
        /// <summary>
        /// Created on first use and kept for the editor's lifetime.
        /// </summary>
        private Lazy<CLp> placeholderView = new Lazy<CLp>();
    }
}
