/*
 * Compares two objects as integers parsed from their ToString text, returning -1, 0 or 1.
 */
using System;
using System.Collections;

namespace Devart.Shell.Common.Comparer
{
    public class StringToIntComparer : IComparer
    {
        #region IComparer Members
        int IComparer.Compare(object x, object y)
        {
            String strObjX = x.ToString();
            String strObjY = y.ToString();

            if (strObjX == null && strObjY == null)
                return 0;

            int intVal1 = 0;
            int intVal2 = 0;

            // A failed conversion is traced and leaves that value at 0, so "abc" vs "5" compares
            // as 0 vs 5 and returns -1; if x fails, y is not converted either.
            try
            {
                // Convert.ToInt32 on non-numeric text throws FormatException, which is
                // traced below.
                intVal1 = Convert.ToInt32(strObjX);
                intVal2 = Convert.ToInt32(strObjY);
            }
            catch (InvalidCastException ice)
            {
                ServiceManager.TraceException(null, ice);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                ServiceManager.TraceException(null, e);
            }

            // The sign of the difference gives the result, e.g. "10" vs "9" gives 1.
            intVal1 -= intVal2;

            if (intVal1 == 0)
                return 0;
            if (intVal1 >= 0)
                return 1;

            return -1;
        }
        #endregion // IComparer Members 
    }
}
