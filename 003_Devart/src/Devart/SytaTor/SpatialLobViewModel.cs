/*
 * Turns a geometry LOB into a list of geometry presentations for a lazily created spatial view,
 * using a converter resolved from the source's provider. The status text is the geometry's own
 * string form rather than a size. A null database value clears both the status and Value. Any
 * other non-geometry source, or any failure during conversion, ends in LobFormatException with
 * presentationValue cleared.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{
  internal class SpatialLobViewModel : SingleLobViewModel
  {
    private readonly Lazy<SpatialLobView> spatialView;
    private IEnumerable<GeometryPresentation> presentationValue;
    private string status;

    public SpatialLobViewModel()
    {
      spatialView = new Lazy<SpatialLobView>(() => new SpatialLobView(this));
    }

    public override LobFormat NativeFormat
    {
      get { return LobFormat.Geometry; }
    }

    public override string StatusText
    {
      get
      {
        return status;
      }
    }

    public IEnumerable<GeometryPresentation> Value
    {
      get { return presentationValue; }
      set
      {
        if (presentationValue == value)
          return;

        presentationValue = value;
        OnPropertyChanged(nameof(Value), nameof(StatusText));
      }
    }

    public override bool IsNull
    {
      get { return Value == null; }
    }

    protected override LobViewBase View
    {
      get { return spatialView.Value; }
    }

    protected override void OnLoadData()
    {
      try
      {
        // The detected format decides the branch; a null source falls through to the last branch
        // and passes without throwing, so the base loader then marks it invalid.
        if (LobData != null && LobData.DetectedFormat == LobFormat.Geometry)
        {
          ISpatialDataConverter converter =
            ServiceManager.GetContainer(LobData.Provider).Resolve<ISpatialDataConverter>();
          Microsoft.SqlServer.Types.SqlGeometry sqlGeometry = LobData?.GetFormattedValue(NativeFormat) as
           Microsoft.SqlServer.Types.SqlGeometry;

          if (sqlGeometry == null)
          {
            presentationValue = null;
            throw new LobFormatException();
          }

          // The status is set and announced before Value, so it already shows the new geometry
          // even if the conversion below fails.
          status = sqlGeometry.ToString();
          OnPropertyChanged(nameof(StatusText));
          IEnumerable<GeometryPresentation> geometryPresentations = converter.ToGeometryPresentations(sqlGeometry);
          Value = geometryPresentations;
        }
        else if (LobData != null && MiscUtils.IsNull(LobData.Value))
        {
          status = string.Empty;
          OnPropertyChanged(nameof(StatusText));
          this.Value = null;
        }
        else
        {
          presentationValue = null;
          if (LobData != null)
            throw new LobFormatException();
        }
      }
      catch (Exception)
      {
        // Every exception lands here, including the LobFormatException thrown above, and is
        // replaced by a fresh LobFormatException.
        presentationValue = null;
        throw new LobFormatException();
      }
      base.OnLoadData();
    }

    public override void ApplyChanges()
    {
    }
  }
}
