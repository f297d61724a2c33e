/*
 * Edits a large value as XML text: loading formats the stored data, keeps that string as the
 * original and shows it in a view created on first use. The value counts as modified whenever the
 * current text differs from the original, and ApplyChanges writes the current text into the
 * LobData.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using System;

    internal class XmlLobEditor : LobDataEditor
    {
        public XmlLobEditor() : base()
        {
            this.lazyView = new Lazy<gav>(() => new gav(this));
        }
        private Lazy<gav> lazyView;
        private String text;
        private String originalText;
        public override Boolean Modified
        {
            get
            {
                // Editing back to the loaded text makes this false again, since it compares
                // strings and keeps no flag.
                return this.Value != this.originalText;
            }
        }
        public String Value
        {
            get
            {
                return this.text;
            }

            set
            {
                if (value != this.text)
                {
                    this.text = value;
                    this.OnPropertyChanged("Value");
                    this.OnPropertyChanged("StatusText");
                    this.OnPropertyChanged("Modified");
                }
            }
        }
        public override String StatusText
        {
            get
            {
                // Both a missing LobData and an unknown size give the type-only status, since null
                // is not true.
                if (this.LobData?.IsKnownSize != true)
                {
                    return this.FormatTypeStatus(this.NativeFormat);
                }

                return this.FormatStatus(this.Value.Length, this.NativeFormat);
            }
        }
        public override Boolean IsEmpty
        {
            get
            {
                return this.Value.Length == 0;
            }
        }
        public override LobFormat NativeFormat
        {
            get
            {
                return LobFormat.Xml;
            }
        }
        public override Boolean IsNull
        {
            get
            {
                return this.Value == null;
            }
        }
        protected override PL7 View
        {
            get
            {
                return this.lazyView.Value;
            }
        }
        public override void ApplyChanges()
        {
            base.LobData.Value = this.Value;
        }
        protected override void OnLoadData()
        {
            // Reading View builds the view before Value is set, so it already exists when the
            // change notices go out and when xa3 is called.
            PL7 lobView = this.View;
            this.originalText = (String)this.GetFormattedValue();
            this.Value = this.originalText;
            if (!this.lazyView.Value.xa3())
            {
                throw new LobFormatException();
            }

            base.OnLoadData();
        }
    }
}
