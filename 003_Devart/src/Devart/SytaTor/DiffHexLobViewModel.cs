/*
 * Shows two binary LOB values as aligned hex dumps for comparison. OnLoadData turns each side into
 * bytes, formats both with one shared address width into Value1 and Value2, raises change
 * notifications and then asks the lazily created view to show differences. Clipboard copy and null
 * checks follow the editor the view reports as active, and search calls are passed to the view.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor
{

    class DiffHexLobViewModel : BaseDiffLobViewModel, ITextSearchProvider, ITextEditorViewWhiteSpaces
    {
        #region Fields

        private Lazy<HexDiffLobView> view;
        private bool viewWhiteSpaces;
        private string value1;
        private string value2;

        #endregion

        #region Constructors

        public DiffHexLobViewModel()
        {
            // The view is built on first use, so ActiveEditorType, the search members and GetView
            // create it, while ClearView checks IsValueCreated to avoid doing so.
            view = new Lazy<HexDiffLobView>(() => new HexDiffLobView(this));
        }

        #endregion

        #region Properties

        public override LobFormat NativeFormat => LobFormat.Binary;

        public string Value1
        {
            get => value1;
            private set => value1 = value;
        }

        public string Value2
        {
            get => value2;
            private set => value2 = value;
        }

        public bool ViewWhiteSpaces
        {
            get => viewWhiteSpaces;
            set
            {
                viewWhiteSpaces = value;
                OnPropertyChanged("ViewWhiteSpaces");
            }
        }

        public string StatusCaption => GetStatus(LobData?.Size ?? 0, NativeFormat);
        public string StatusCaptionDiff => GetStatus(LobDataDiff?.Size ?? 0, NativeFormat);
        public override TextCompareControlType ActiveEditorType => view.Value.ActiveEditorType;
        /// <summary>
        /// Any editor other than RightEditor is treated as the left side here, so the null test
        /// reads value1; both values are null before the first load and after Clear.
        /// </summary>
        public override bool IsNull => ActiveEditorType != TextCompareControlType.RightEditor ? value1 == null : value2 == null;

        #endregion

        #region Methods

        public override LobViewBase GetView()
        {
            return view.Value;
        }

        public override void CopyToClipboard()
        {
            LobUtils.CopyLobDataToClipboard(ActiveEditorType == TextCompareControlType.RightEditor ? LobDataDiff : LobData, NativeFormat);
        }

        public override void Clear()
        {
            // The formatted strings are dropped before base.Clear, which nulls both LOB values and
            // then calls ClearView.
            value1 = value2 = null;
            base.Clear();
        }

        protected override void ClearView()
        {
            if (view.IsValueCreated)
                view.Value.HideDifferences();
        }

        protected override void OnLoadData()
        {
            byte[] bytes = HexFormatter.GetBytes(LobData?.GetFormattedValue(NativeFormat));
            byte[] bytes2 = HexFormatter.GetBytes(LobDataDiff?.GetFormattedValue(NativeFormat));

            // Both dumps take the larger of the two widths so addresses line up row by row; if one
            // side yields 4 and the other 8, both are formatted with 8.
            int addressLenght = Math.Max(HexFormatter.GetAddressWidth(bytes), HexFormatter.GetAddressWidth(bytes2));

            value1 = HexFormatter.Format(bytes, addressLenght);
            value2 = HexFormatter.Format(bytes2, addressLenght);

            // The fields are filled before the notification, so any handler reading Value1 or
            // Value2 gets the new dumps; differences are shown only after that.
            OnPropertyChanged(nameof(StatusCaption), nameof(StatusCaptionDiff), nameof(Value1), nameof(Value2));

            view.Value.ShowDifferences();

            base.OnLoadData();
        }

        #endregion

        #region ITextSearchProvider Members

        public int ItemCount
        {
            get
            {
                return ((ITextSearchProvider)view.Value).ItemCount;
            }
        }
        public ITextSearchProvider NextTarget
        {
            get
            {
                return ((ITextSearchProvider)view.Value).NextTarget;
            }
        }

        public ITextSearchProvider SearchTarget
        {
            get
            {
                return ((ITextSearchProvider)view.Value).SearchTarget;
            }
        }

        #endregion
    }

}
