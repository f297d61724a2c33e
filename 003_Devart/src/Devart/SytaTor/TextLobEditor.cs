/*
 * Edits a large text value as a string: loading formats the stored data into Value, edits change
 * Value and TextModified, and ApplyChanges writes Value back into the LobData. The visual editor
 * is created on the first read of View, with the editor type given to the constructor, and the
 * search members pass every call on to it. Value and the flags raise property change notices so
 * bound controls and the status line update.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;
    using System;

    internal class TextLobEditor : LobDataEditor, ITextSearchProvider, F4k, u4E
    {
        /// <summary>
        /// Nothing of the view is built here; the lambda captures type, so the view is made only
        /// when View is first read.
        /// </summary>
        public TextLobEditor(TextEditorType type = TextEditorType.Text) : base()
        {
            this.lazyView = new Lazy<haZ>(() => new haZ(this, type));
        }
        private String text = String.Empty;
        private Lazy<haZ> lazyView;
        private Boolean textModified;
        private Boolean viewWhiteSpaces;
        private Boolean wordWrap;
        public String Value
        {
            get
            {
                return this.text;
            }

            set
            {
                // Notices go out only on a real change, and StatusText is raised too because its
                // length figure comes from Value.
                if (this.text != value)
                {
                    this.text = value;
                    this.OnPropertyChanged("Value");
                    this.OnPropertyChanged("StatusText");
                }
            }
        }
        public override Boolean IsEmpty
        {
            get
            {
                return this.Value.Length == 0;
            }
        }
        public override Boolean IsNull
        {
            get
            {
                return this.Value == null;
            }
        }
        public override Boolean Modified
        {
            get
            {
                return this.TextModified;
            }
        }
        public override LobFormat NativeFormat
        {
            get
            {
                return LobFormat.Text;
            }
        }
        public override String StatusText
        {
            get
            {
                // Only an explicit false from IsKnownSize gives the type-only status; with no
                // LobData the null-conditional yields null, which is not false, so the
                // length-based status is shown.
                if (this.LobData?.IsKnownSize == false)
                {
                    return this.FormatTypeStatus(this.NativeFormat);
                }

                if (this.ReadOnly)
                {
                    return this.FormatDisplayedStatus(this.Value.Length, this.NativeFormat, this.text.Length);
                }

                return this.FormatStatus(this.Value.Length, this.NativeFormat);
            }
        }
        public Boolean TextModified
        {
            get
            {
                return this.textModified;
            }

            set
            {
                if (this.textModified != value)
                {
                    this.textModified = value;
                    this.OnPropertyChanged("textModified", "Modified");
                }
            }
        }
        public Boolean ViewWhiteSpaces
        {
            get
            {
                return this.viewWhiteSpaces;
            }

            set
            {
                this.viewWhiteSpaces = value;
                this.OnPropertyChanged("ViewWhiteSpaces");
            }
        }
        public Boolean WordWrap
        {
            get
            {
                return this.wordWrap;
            }

            set
            {
                this.wordWrap = value;
                this.OnPropertyChanged("WordWrap");
            }
        }
        protected override PL7 View
        {
            get
            {
                return this.lazyView.Value;
            }
        }
        /// <summary>
        /// Writes the whole current string whether or not it was edited, and leaves TextModified as
        /// it is.
        /// </summary>
        public override void ApplyChanges()
        {
            base.LobData.Value = this.Value;
        }
        protected override void OnLoadData()
        {
            // Setting Value goes through the setter, so change notices fire; the modified flag is
            // then reset through the field, with no notice, so loading never counts as an edit.
            this.Value = (String)this.GetFormattedValue();
            this.textModified = false;
            base.OnLoadData();
        }
        public int ItemCount
        {
            get
            {
                // Reading View creates the editor view if it does not exist yet; the cast throws
                // InvalidCastException if that view does not implement ITextSearchProvider.
                return ((ITextSearchProvider)this.View).ItemCount;
            }
        }
        public ITextSearchProvider NextTarget
        {
            get
            {
                return ((ITextSearchProvider)this.View).NextTarget;
            }
        }
        public ITextSearchProvider SearchTarget
        {
            get
            {
                return ((ITextSearchProvider)this.View).SearchTarget;
            }
        }
    }
}
