/*
 * Wraps an IEvaluatorDataAccess and forwards each GetValue call. The inner value is returned
 * unchanged unless MiscUtils.IsNull reports it as null, in which case plain null is returned.
 */
using System.ComponentModel;
using DevExpress.Data.Filtering.Helpers;
using Devart.Shell.Common.Utils;

internal class EvaluatorDataAccessWrapper : IEvaluatorDataAccess
{
    private IEvaluatorDataAccess _dataAccess;

    public EvaluatorDataAccessWrapper(IEvaluatorDataAccess dataAccess)
    {
        this._dataAccess = dataAccess;
    }

    object IEvaluatorDataAccess.GetValue(PropertyDescriptor pro, object component)
    {
        object value = this._dataAccess.GetValue(pro, component);

        if (!MiscUtils.IsNull(value))
        {
            return value;
        }

        return null;
    }
}
