// Stand-in for DevExpress WinForms (not served): how a filter evaluator reads a property of a row, as the data
// editor's wrapper of it (EvaluatorDataAccessWrapper) implements it.
using System.ComponentModel;

namespace DevExpress.Data.Filtering.Helpers
{
  /// <summary>Gives the value of a property of a row to a filter evaluator.</summary>
  public interface IEvaluatorDataAccess
  {
    object GetValue(PropertyDescriptor descriptor, object component);
  }
}
