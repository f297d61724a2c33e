/*
 * Shows a large value in geometry format. The stored SqlGeometry becomes the status text (its
 * string form) and a set of geometry presentations made by the provider's spatial data converter,
 * which the lazily created view displays. A null stored value clears both, and any other content
 * or any failure while converting ends in LobFormatException. IsNull follows the presentations,
 * not the stored value.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;
    using Devart.Shell.Common.Utils;
    using Microsoft.SqlServer.Types;
    using System;
    using System.Collections.Generic;

    internal class GeometryLobEditor : LobDataEditor
    {
        public GeometryLobEditor() : base()
        {
            // The view is built only when first asked for, with this editor as its source.
            this.lazyView = new Lazy<Wan>(() => new Wan(this));
        }
        private Lazy<Wan> lazyView;
        private IEnumerable<GeometryPresentation> geometries;
        private String statusText;
        public override LobFormat NativeFormat
        {
            get
            {
                return LobFormat.Geometry;
            }
        }
        public override String StatusText
        {
            get
            {
                return this.statusText;
            }
        }
        public IEnumerable<GeometryPresentation> Value
        {
            get
            {
                return this.geometries;
            }
            set
            {
                // Setting the same reference does nothing; a new one raises notices for both Value
                // and StatusText.
                if (this.geometries != value)
                {
                    this.geometries = value;
                    this.OnPropertyChanged("Value", "StatusText");
                }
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
        protected override void OnLoadData()
        {
            try
            {
                if (this.LobData != null && this.LobData.DetectedFormat == LobFormat.Geometry)
                {
                    // The converter is resolved from the container of the provider that owns this
                    // value.
                    ISpatialDataConverter spatialDataConverter = ServiceManager.GetContainer(this.LobData.Provider).Resolve<ISpatialDataConverter>();
                    SqlGeometry sqlGeometry = this.LobData?.GetFormattedValue(this.NativeFormat) as SqlGeometry;
                    if (sqlGeometry == null)
                    {
                        this.geometries = null;
                        // Assigning the field rather than Value clears the presentations without a
                        // change notice. The catch below then throws the same exception type
                        // again.
                        throw new LobFormatException();
                    }

                    // The status text is set and announced before Value, so the notice raised by
                    // Value finds StatusText already current.
                    this.statusText = sqlGeometry.ToString();
                    this.OnPropertyChanged("StatusText");
                    IEnumerable<GeometryPresentation> value = spatialDataConverter.ToGeometryPresentations(sqlGeometry);
                    this.Value = value;
                }
                else if (this.LobData != null && MiscUtils.IsNull(this.LobData.Value))
                {
                    this.statusText = String.Empty;
                    this.OnPropertyChanged("StatusText");
                    this.Value = null;
                }
                else
                {
                    // When there is no LobData at all, the editor is left empty without an error;
                    // data that is present but in another format fails.
                    this.geometries = null;
                    if (this.LobData != null)
                    {
                        throw new LobFormatException();
                    }
                }
            }
            catch (Exception)
            {
                // Every failure inside, the converter's included, reaches the caller as
                // LobFormatException with no presentations kept, and base.OnLoadData is skipped.
                this.geometries = null;
                throw new LobFormatException();
            }

            base.OnLoadData();
        }
        public override void ApplyChanges()
        {
        }
    }
}
