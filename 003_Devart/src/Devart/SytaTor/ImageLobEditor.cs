/*
 * Shows a large value as an Image. OnLoadData asks the LOB data for its Image form and keeps it in
 * Value. When the data exists but yields no Image, it raises LobFormatException, which
 * LobDataEditor.LoadData turns into IsLoaded false. ApplyChanges writes Value back to the LOB
 * data. StatusText adds the current scale to the base status, so ActualScale and ScaleImage also
 * raise a change for StatusText. The view is built on the first read of View.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using System;
    using System.Drawing;
    using System.Text;

    internal class ImageLobEditor : LobDataEditor, T4Q
    {
        public ImageLobEditor()
            : base()
        {
            // The view is created only on the first read of View, and this editor is passed to it
            // as its argument.
            this.lazyView = new Lazy<tLq>(() => new tLq(this));
        }
        private Lazy<tLq> lazyView;
        private Image image;
        private float actualScale;
        private Boolean scaleImage = true;
        public float ActualScale
        {
            get
            {
                return this.actualScale;
            }

            set
            {
                if (value != this.actualScale)
                {
                    this.actualScale = value;
                    // StatusText is named too because the scale percentage is part of it.
                    this.OnPropertyChanged("ActualScale", "StatusText");
                }
            }
        }
        public override LobFormat NativeFormat
        {
            get
            {
                return LobFormat.Image;
            }
        }
        public Boolean ScaleImage
        {
            get
            {
                return this.scaleImage;
            }

            set
            {
                if (this.scaleImage != value)
                {
                    this.scaleImage = value;
                    this.OnPropertyChanged("ScaleImage", "StatusText");
                }
            }
        }
        public override String StatusText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (this.LobData != null && this.LobData.IsKnownSize)
                {
                    // Unlike the base StatusText, this uses CurrentFormat, the format detected in
                    // the data, not NativeFormat.
                    stringBuilder.Append(this.FormatStatus(this.LobData.Size, this.CurrentFormat));
                }
                else
                {
                    stringBuilder.Append(this.FormatTypeStatus(this.CurrentFormat));
                }

                if (this.ScaleImage)
                {
                    // The scale is shown as a truncated percentage: ActualScale 0.755 gives
                    // (Int32)75.5 = 75.
                    stringBuilder.Append("|").AppendFormat(DbStringsRes.ScaleFormat, (Int32)(this.ActualScale * 100));
                }

                return stringBuilder.ToString();
            }
        }
        public Image Value
        {
            get
            {
                return this.image;
            }

            set
            {
                if (this.image != value)
                {
                    this.image = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }
        public override Boolean IsNull
        {
            get
            {
                // True both when no Image was loaded and when the data is NULL or DBNull.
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
        protected override void OnLoadData()
        {
            // A value that is not an Image, or missing data, leaves Value null and is rejected
            // below, so the editor reports itself as not loaded. A NULL value is shown as null.
            this.Value = (this.LobData?.GetFormattedValue(this.NativeFormat) as Image);
            if (this.Value == null && (this.LobData == null || (this.LobData.Value != null && !(this.LobData.Value is DBNull))))
            {
                throw new LobFormatException();
            }

            base.OnLoadData();
        }
        public override void ApplyChanges()
        {
            // Data must already be set through SetData, because base.LobData is used here without
            // a null check.
            base.LobData.Value = this.Value;
        }
    }
}
