/*
 * Collects pushed values in a list and hands them out as one array through the Flush event, either
 * when the limit is reached or when FlushData is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Devart.SytaTor.DataExportImport
{
    internal class Buffer<T>
    {
        private readonly int maxValuesCount;

        private IList<T> values =
            new List<T>();

        public Buffer(int maxValuesCount)
        {
            this.maxValuesCount =
                maxValuesCount;
        }

        public int MaxValuesCount { get { return maxValuesCount; } }

        public void PushData(
            T value)
        {
            values.Add(value);

            // With a limit of 3, the third push flushes; a limit of 0 or less flushes on every
            // push.
            if (values.Count >= MaxValuesCount)
            {
                FlushData();
            }
        }

        public void FlushData()
        {
            // This fires even when the list is empty; with no subscriber, the values are simply
            // dropped by the Clear below.
            Flush?.Invoke(
                this,
                values.ToArray());

            values.Clear();
        }

        public event EventHandler<T[]> Flush;
    }
}
