/*
 * Holds the two LOB values of a side-by-side comparison and gives subclasses two hooks. LoadData
 * stores both sides and then calls OnLoadData, while Clear drops both and then calls ClearView, so
 * subclasses read LobData and LobDataDiff only after they are set.
 */
using Devart.Shell;

namespace Devart.SytaTor
{

    abstract class BaseDiffLobViewModel : LobViewModelBase
    {
        #region Fields

        private ILobData lobData;
        private ILobData lobDataDiff;

        #endregion

        #region Constructors

        protected BaseDiffLobViewModel()
        {
        }

        #endregion

        #region Properties

        public abstract TextCompareControlType ActiveEditorType
        {
            get;
        }

        /// <summary>
        /// Measures the side the active editor shows: LeftEditor reads LobData and any other value
        /// reads LobDataDiff; missing data counts as size 0, so a null side is empty.
        /// </summary>
        public override bool IsEmpty => (ActiveEditorType == TextCompareControlType.LeftEditor ? LobData?.Size ?? 0 : LobDataDiff?.Size ?? 0) == 0;

        protected ILobData LobData
        {
            get
            {
                return lobData;
            }
            private set
            {
                lobData = value;
            }
        }

        protected ILobData LobDataDiff
        {
            get
            {
                return lobDataDiff;
            }
            private set
            {
                lobDataDiff = value;
            }
        }

        #endregion

        #region Methods

        public void LoadData(ILobData lobData, ILobData lobDataDiff)
        {
            LobData = lobData;
            LobDataDiff = lobDataDiff;
            OnLoadData();
        }

        public override void Clear()
        {
            LobData = null;
            LobDataDiff = null;
            ClearView();
        }

        protected virtual void ClearView()
        {
        }

        #endregion
    }

}
