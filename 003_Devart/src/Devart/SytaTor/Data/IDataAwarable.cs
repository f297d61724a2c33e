using System.Data;

namespace Devart.SytaTor.Data.Interfaces
{
  /// <summary>A view that shows a data table it is given (the data editor, the data view, a document's pivot view).</summary>
  public interface IDataAwarable
  {
    DataTable DataTable { get; set; }
  }
}
