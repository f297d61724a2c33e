/*
 * Holds one LOB value as an image and builds the status line for the image view. OnLoadData
 * converts the data to an Image and rejects anything that fails to convert unless the stored value
 * is null; ApplyChanges writes the image back into LobData. StatusText combines the type and size
 * with the scale percentage, so the scale settings also raise StatusText changes.
 */
using System.Text;
using System;
using System.Drawing;

namespace Devart.SytaTor
{

    class ImageLobViewModel : SingleLobViewModel, IScalableImage
    {
        #region Fields

        private Lazy<ImageLobView> view;
        /// <summary>
        /// Scaling starts on, so the status text shows a scale percentage until ScaleImage is
        /// turned off.
        /// </summary>
        private bool scaleImage = true;
        private Image value;
        private float actualScale;

        #endregion

        #region Constructors

        public ImageLobViewModel()
        {
            view = new Lazy<ImageLobView>(() => new ImageLobView(this));
        }

        #endregion

        #region Properties

        public float ActualScale
        {
            get => actualScale;
            set
            {
                if (value != actualScale)
                {
                    actualScale = value;
                    OnPropertyChanged(nameof(ActualScale), nameof(StatusText));
                }
            }
        }

        public override LobFormat NativeFormat => LobFormat.Bmp;

        public bool ScaleImage
        {
            get => scaleImage;
            set
            {
                if (scaleImage != value)
                {
                    scaleImage = value;
                    OnPropertyChanged(nameof(ScaleImage), nameof(StatusText));
                }
            }
        }

        public override string StatusText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Size is shown only when it is known; otherwise only the type of the current
                // format appears.
                if (LobData != null && LobData.IsKnownSize)
                    stringBuilder.Append(GetStatus(LobData.Size, CurrentFormat));
                else
                    stringBuilder.Append(GetStatus(CurrentFormat));
                // The scale is truncated to a whole percent: an ActualScale of 0.755 gives 75, and
                // 1.0 gives 100.
                if (ScaleImage)
                    stringBuilder.Append("|").AppendFormat(DbStringsRes.ScaleFormat, (int)(ActualScale * 100f));
                return stringBuilder.ToString();
            }
        }

        public Image Value
        {
            get => value;
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public override bool IsNull => Value == null;

        protected override LobViewBase View => view.Value;

        #endregion

        #region Methods

        protected override void OnLoadData()
        {
            // Data that does not format as an Image, or missing data, is treated as a format error
            // rather than an empty image. A NULL value is shown as null.
            Value = LobData?.GetFormattedValue(NativeFormat) as Image;
            // Value has already been assigned when the exception is thrown, and base.OnLoadData is
            // then skipped.
            if (Value == null && (LobData == null || (LobData.Value != null && !(LobData.Value is DBNull))))
                throw new LobFormatException();

            base.OnLoadData();
        }

        public override void ApplyChanges()
        {
            LobData.Value = Value;
        }

        #endregion
    }

}
