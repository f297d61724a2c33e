/*
 * Holds a LOB cell's value as a plain object that is loaded from the base editor's formatted value
 * and written back to the LOB data by ApplyChanges. The view is built only when first needed, and
 * the three text-search members pass straight through to it.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;
    using System;

    internal class ObjectLobEditor : LobDataEditor, ITextSearchProvider
    {
        public ObjectLobEditor() : base()
        {
            // Lazy defers building the view until View is first read, which happens after the
            // constructor has finished.
            this.lazyView = new Lazy<iLn>(() => new iLn(this));
        }
        private Lazy<iLn> lazyView;
        public Object Value
        {
            get
            {
                return this.currentValue;
            }
            set
            {
                // The != compares object references, so an equal but separately boxed value still
                // counts as a change and raises the notification.
                if (value != this.currentValue)
                {
                    this.currentValue = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }
        public override LobFormat NativeFormat
        {
            get
            {
                return LobFormat.Binary;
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
            // Value is in place before the base handler runs.
            this.Value = base.GetFormattedValue();
            base.OnLoadData();
        }
        private Object currentValue;
        public int ItemCount
        {
            get
            {
                // Each search member casts the view, so a view that does not implement
                // ITextSearchProvider throws InvalidCastException here.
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
