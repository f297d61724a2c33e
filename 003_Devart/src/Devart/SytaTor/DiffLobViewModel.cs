/*
 * Compares two LOB values by wrapping each in its own single-value view model of type T and
 * placing both in one DiffLobView. OnLoadData hands LobData to the left model and LobDataDiff to
 * the right one, then has the view reload. Clear empties both inner models before the base clears
 * the stored data. Null checks and clipboard copy go to whichever model's editor has focus.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor
{

    class DiffLobViewModel<T> : BaseDiffLobViewModel where T : SingleLobViewModel, new()
    {
        #region Fields

        private Lazy<DiffLobView> view;
        private SingleLobViewModel lobViewModel;
        private SingleLobViewModel lobViewModelDiff;

        #endregion

        #region Constructors

        public DiffLobViewModel()
        {
            lobViewModel = new T();
            lobViewModelDiff = new T();
            // The view receives the inner models, not this object, and is only built when first
            // needed.
            view = new Lazy<DiffLobView>(() => new DiffLobView(lobViewModel, lobViewModelDiff));
        }

        #endregion

        #region Properties

        public override TextCompareControlType ActiveEditorType => view.Value.FocusedEditor;

        public override bool IsNull
        {
            get
            {
                if (ActiveEditorType == TextCompareControlType.LeftEditor)
                    return lobViewModel.IsNull;
                // When neither editor is focused, the value is reported as null.
                return ActiveEditorType == TextCompareControlType.RightEditor ? lobViewModelDiff.IsNull : true;
            }
        }

        #endregion

        #region Methods

        public override LobViewBase GetView()
        {
            return view.Value;
        }

        public override void CopyToClipboard()
        {
            if (ActiveEditorType == TextCompareControlType.LeftEditor)
            {
                lobViewModel.CopyToClipboard();
                return;
            }
            // With no focused editor, nothing is copied.
            if (ActiveEditorType == TextCompareControlType.RightEditor)
            {
                lobViewModelDiff.CopyToClipboard();
                return;
            }
        }

        public override void Clear()
        {
            lobViewModel.Clear();
            lobViewModelDiff.Clear();
            base.Clear();
        }

        protected override void OnLoadData()
        {
            lobViewModel.LoadData(LobData);
            lobViewModelDiff.LoadData(LobDataDiff);
            view.Value.LoadViews();
            base.OnLoadData();
        }

        #endregion
    }

}
