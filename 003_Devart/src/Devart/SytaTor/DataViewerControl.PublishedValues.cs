using System;
using System.Data.SqlTypes;
using Devart.Shell;
using Devart.SytaTor.DataEditor;
using Devart.SytaTor.Utils;
using Microsoft.SqlServer.Types;

namespace Devart.SytaTor
{
  internal partial class DataViewerControl : IDataViewGrid
  {
    /// <summary>
    /// An embedded viewer (the popup of a grid cell) edits the value it is given and does not follow the
    /// active window or the values published to the Data Viewer.
    /// </summary>
    public void SetEmbedded(bool embedded)
    {
      SubscribeEvents(!embedded);
    }

    /// <summary>
    /// Shows a value published through DataViewerSetValueEvent, read-only. The value's type picks binary or
    /// text storage: null and anything convertible to string become text, byte arrays and binary-convertible
    /// types become binary, and anything else is shown through its string form in Item2.
    /// </summary>
    private void SetValue((object, string) value)
    {
      ILobData newLobData;
      Type valueType = value.Item1?.GetType();
      if (value.Item1 == null)
      {
        newLobData = new Lob(false);
      }
      else if (valueType == typeof(SqlGeometry))
      {
        newLobData = ServiceManager.GetContainer(ServiceManager.GetService<IDatabaseProviderService>()[0].Guid).Resolve<DataEditorTableAdapter>().GetLobData(RepositoryEditorType.Geometry);
      }
      else if (valueType == typeof(string) || TypeConvertersTable.GetConverter(valueType, typeof(string)) != null)
      {
        newLobData = new Lob(false);
      }
      else if (valueType == typeof(byte[]) || value.Item1 is Variant variant && variant.Value is byte[] || TypeConvertersTable.GetConverter(valueType, typeof(byte[])) != null)
      {
        newLobData = new Lob(true);
      }
      else if (value.Item1 is SqlBinary binary)
      {
        // SqlBinary is unwrapped to its byte array so that Initialize receives plain bytes.
        value.Item1 = binary.Value;
        newLobData = new Lob(true);
      }
      else
      {
        newLobData = new Lob(false);
        value.Item1 = value.Item2;
      }
      newLobData.Initialize(value.Item1);
      BeginEdit(newLobData, null, true);
    }
  }
}
