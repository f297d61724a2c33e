/*
 * Base of the large-value editors. It declares the view, clipboard and clearing members that
 * subclasses supply, holds the read-only flag, and builds the status strings of type and size. The
 * formatters take the type name from v4z.DSu and the layout from the resource formats of
 * DbStringsRes and DataEditorSR.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell.Common;
    using System;
    using System.Text;

    internal abstract class LobEditorBase : ViewModelBase
    {
        /// <summary>
        /// Editors start read-only; setting ReadOnly raises a change only when the value differs.
        /// </summary>
        private Boolean readOnly = true;
        private readonly LobFormat nativeFormat;
        private readonly Boolean modified;
        public abstract Boolean IsNull
        {
            get;
        }
        public abstract Boolean IsEmpty
        {
            get;
        }
        public abstract PL7 GetView();
        public virtual LSA ContentState
        {
            get
            {
                return LSA.Contentless;
            }
        }
        public abstract void CopyToClipboard();
        public virtual LobFormat CurrentFormat
        {
            get
            {
                return LobFormat.Text;
            }
        }
        public virtual LobFormat NativeFormat
        {
            get
            {
                return this.nativeFormat;
            }
        }
        public virtual Boolean Modified
        {
            get
            {
                return this.modified;
            }
        }
        internal Boolean ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.OnPropertyChanged("ReadOnly");
                }
            }
        }
        public abstract void Clear();
        protected String FormatDisplayedStatus(Int64 displayedSize, LobFormat format, Int64 size)
        {
            // When the displayed size equals the full size, the text is the same as FormatStatus.
            if (displayedSize == size)
            {
                return this.FormatStatus(displayedSize, format);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(DbStringsRes.TypeFormat, v4z.DSu(format));
            // Undefined shows the type alone, with no size part.
            if (format != LobFormat.Undefined)
            {
                stringBuilder.Append(" | ");
                // Both sizes go to the resource format, full size first and displayed size second,
                // for example 1000 and 500.
                stringBuilder.Append(String.Format(DataEditorSR.LobSizeDisplayed, size, displayedSize));
            }

            return stringBuilder.ToString();
        }
        protected String FormatStatus(Int64 size, LobFormat format)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(DbStringsRes.TypeFormat, v4z.DSu(format));
            if (format != LobFormat.Undefined)
            {
                stringBuilder.Append("|");
                // Text and Xml count characters and other formats count bytes. The chosen unit is
                // put into SizeFormat, and the result is used as a numeric format string for size.
                stringBuilder.Append(size.ToString(String.Format(DbStringsRes.SizeFormat, format == LobFormat.Text || format == LobFormat.Xml ? DbStringsRes.SizeChars : DbStringsRes.SizeBytes)));
            }

            return stringBuilder.ToString();
        }
        protected String FormatTypeStatus(LobFormat format)
        {
            return String.Format(DbStringsRes.TypeFormat, v4z.DSu(format));
        }
        protected virtual void OnLoadData()
        {
        }
    }
}
