/*
 * Defines the common contract of LOB view models: null and empty checks, a view, clipboard copy
 * and clearing, plus a read-only flag that starts on. It also builds the status line text from a
 * format and a size. The size unit is characters for text and JSON and bytes for every other
 * format. OnLoadData is an empty hook for subclasses to run after loading.
 */
using System.Text;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
    abstract class LobViewModelBase : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starts true, so a view model stays read-only until ReadOnly is set to false.
        /// </summary>
        private bool readOnly = true;
        private readonly LobFormat nativeFormat;
        private readonly bool modified;

        #endregion

        #region Constructors

        protected LobViewModelBase()
        {
        }

        #endregion

        #region Properties

        public abstract bool IsNull
        {
            get;
        }

        public abstract bool IsEmpty
        {
            get;
        }

        #endregion

        #region Virtual Properties

        public virtual LobRepresentation ViewMode => LobRepresentation.Text;

        public virtual LobFormat CurrentFormat => LobFormat.Text;

        public virtual LobFormat NativeFormat => nativeFormat;

        public virtual bool Modified => modified;

        #endregion

        #region Internal Properties

        internal bool ReadOnly
        {
            get => readOnly;
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnPropertyChanged("ReadOnly");
                }
            }
        }

        #endregion

        #region Abstract Methods

        public abstract LobViewBase GetView();

        public abstract void CopyToClipboard();

        public abstract void Clear();

        #endregion

        #region Protected Methods

        protected string GetStatus(long size, LobFormat format, long displayedSize)
        {
            // When the whole value is shown, the two-argument form is used; otherwise, with
            // displayedSize 500 and size 1000, the values 500 and then 1000 are passed to
            // LobSizeDisplayed.
            if (size == displayedSize)
            {
                return GetStatus(size, format);
            }

            StringBuilder status = new StringBuilder();
            status.AppendFormat(DbStringsRes.TypeFormat, LobUtils.GetFormatInfo(format));
            if (format != LobFormat.Null)
            {
                status.Append(" | ");
                status.Append(string.Format(DataEditorSR.LobSizeDisplayed, displayedSize, size));
            }
            return status.ToString();
        }

        protected string GetStatus(long size, LobFormat format)
        {
            StringBuilder status = new StringBuilder();
            status.AppendFormat(DbStringsRes.TypeFormat, LobUtils.GetFormatInfo(format));
            // For the Null format only the type is shown, with no size.
            if (format != LobFormat.Null)
            {
                status.Append("|");
                // Text and Json use SizeChars and every other format uses SizeBytes; SizeFormat
                // filled with that unit becomes the numeric format string for size.
                status.Append(size.ToString(string.Format(DbStringsRes.SizeFormat, format == LobFormat.Text || format == LobFormat.Json ? DbStringsRes.SizeChars : DbStringsRes.SizeBytes)));
            }
            return status.ToString();
        }

        protected string GetStatus(LobFormat format)
        {
            return string.Format(DbStringsRes.TypeFormat, LobUtils.GetFormatInfo(format));
        }

        protected virtual void OnLoadData()
        {
        }

        #endregion
    }

}
