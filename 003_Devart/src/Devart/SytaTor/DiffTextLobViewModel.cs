/*
 * Shows two LOB values as text side by side for comparison. The texts are not stored: Value1 and
 * Value2 format LobData and LobDataDiff as text on each read, so status captions and null checks
 * reflect the current data. OnLoadData asks the lazily created view to show differences and then
 * raises change notifications. Clipboard copy and null checks follow the active editor, and search
 * is passed to the view.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor
{
    class DiffTextLobViewModel : BaseDiffLobViewModel, ITextSearchProvider, ITextEditorViewWhiteSpaces
    {
        #region Fields

        private Lazy<TextDiffLobView> view;
        private bool viewWhiteSpaces;

        #endregion

        #region Constructors

        public DiffTextLobViewModel()
        {
            view = new Lazy<TextDiffLobView>(() => new TextDiffLobView(this));
        }

        #endregion

        #region Properties

        public override LobFormat NativeFormat => LobFormat.Text;

        /// <summary>
        /// Null when the side has no data; the formatted value is cast to string, so it must be a
        /// string or null.
        /// </summary>
        public string Value1 => (string)LobData?.GetFormattedValue(NativeFormat);
        public string Value2 => (string)LobDataDiff?.GetFormattedValue(NativeFormat);

        public bool ViewWhiteSpaces
        {
            get => viewWhiteSpaces;
            set
            {
                viewWhiteSpaces = value;
                OnPropertyChanged("ViewWhiteSpaces");
            }
        }

        public override bool IsNull => ActiveEditorType != TextCompareControlType.RightEditor ? Value1 == null : Value2 == null;
        /// <summary>
        /// Size is counted in characters of the formatted text: "abc" gives 3, and missing text
        /// gives 0.
        /// </summary>
        public string StatusCaption => GetStatus(Value1?.Length ?? 0, NativeFormat);
        public string StatusCaptionDiff => GetStatus(Value2?.Length ?? 0, NativeFormat);
        public override TextCompareControlType ActiveEditorType => view.Value.ActiveEditorType;

        #endregion

        #region Methods

        public override LobViewBase GetView()
        {
            return view.Value;
        }

        protected override void ClearView()
        {
            // Only an already created view is told to hide differences, so clearing never builds
            // the view.
            if (view.IsValueCreated)
                view.Value.HideDifferences();
        }

        protected override void OnLoadData()
        {
            view.Value.ShowDifferences();
            OnPropertyChanged(nameof(StatusCaption), nameof(StatusCaptionDiff), nameof(Value1), nameof(Value2));
            base.OnLoadData();
        }

        public override void CopyToClipboard()
        {
            LobUtils.CopyLobDataToClipboard(ActiveEditorType == TextCompareControlType.RightEditor ? LobDataDiff : LobData, NativeFormat);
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
