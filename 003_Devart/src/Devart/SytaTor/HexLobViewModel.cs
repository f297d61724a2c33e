/*
 * Holds one binary LOB value for a hex view. OnLoadData fills Value from the formatted data before
 * the base hook runs, ApplyChanges writes Value back into LobData, and search calls go to the
 * lazily built view.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor
{

    class HexLobViewModel : SingleLobViewModel, ITextSearchProvider
    {
        #region Fields

        private Lazy<HexLobView> view;
        private object value;

        #endregion

        #region Constructors

        public HexLobViewModel()
        {
            view = new Lazy<HexLobView>(() => new HexLobView(this));
        }

        #endregion

        #region Properties

        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                // The comparison is between object references, so a new object with equal contents
                // still raises a change, while assigning the same instance does not.
                if (value != this.value)
                {
                    this.value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public override LobFormat NativeFormat => LobFormat.Binary;

        public override bool IsNull => Value == null;

        protected override LobViewBase View => view.Value;

        #endregion

        #region Methods

        public override void ApplyChanges()
        {
            // LobData must already be loaded here, since a null LobData makes this assignment
            // throw.
            LobData.Value = Value;
        }

        protected override void OnLoadData()
        {
            Value = GetFormattedValue();
            base.OnLoadData();
        }

        #endregion

        #region ITextSearchProvider Members

        public int ItemCount
        {
            get
            {
                return ((ITextSearchProvider)View).ItemCount;
            }
        }
        public ITextSearchProvider NextTarget
        {
            get
            {
                return ((ITextSearchProvider)View).NextTarget;
            }
        }

        public ITextSearchProvider SearchTarget
        {
            get
            {
                return ((ITextSearchProvider)View).SearchTarget;
            }
        }

        #endregion
    }

}
