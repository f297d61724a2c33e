/*
 * Accumulates items in a list and hands them out as arrays through the BatchReady event. Add
 * flushes as soon as the list reaches the capacity given to the constructor, and Flush can also be
 * called directly to push a partial batch. Subscribers live in one delegate field that the event
 * accessors update without locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DataImportWizards
{
    /// <summary>
    /// Collects items and passes them in batches to the handlers subscribed to the BatchReady event,
    /// either when the capacity is reached or when Flush is called at the end of the process.
    /// </summary>
    internal class BatchBuffer<T>
    {
        private readonly int count;

        private EventHandler<T[]> chunkProcessingEvents;
        private IList<T> recordList = new List<T>();

        public BatchBuffer(int chunkSize)
        {
            count = chunkSize;
        }

        public int Capacity
        {
            get { return count; }
        }

        public void Add(T chunk)
        {
            recordList.Add(chunk);

            // Checked after adding, so with capacity 3 the third Add raises one batch of three. A
            // capacity of zero or less makes every Add flush a single item.
            if (recordList.Count >= Capacity)
                Flush();
        }
    
        public void Flush()
        {
            // ToArray gives handlers their own array, so clearing the list afterwards does not
            // change what they received. With no subscribers the items are still cleared and so
            // dropped, and an empty list still raises an event with an empty array.
            chunkProcessingEvents?.Invoke(this, recordList.ToArray());

            recordList.Clear();
        }
    
        public event EventHandler<T[]> BatchReady
        {
            add
            {
                EventHandler<T[]> handler2, handler = this.chunkProcessingEvents;

                    // Compare-and-swap loop: it combines against a snapshot and writes only if the
                    // field still holds that snapshot. Otherwise it retries with the value another
                    // thread stored, so concurrent subscriptions are not lost.
                    do
                    {
                        handler2 = handler;
                        EventHandler<T[]> value2 = (EventHandler<T[]>)Delegate.Combine(handler2, value);
                        handler = Interlocked.CompareExchange<EventHandler<T[]>>(ref this.chunkProcessingEvents, value2, handler2);
                    }
                    while (handler != handler2);
                
            }
            remove
            {
                EventHandler<T[]> handler2, handler = chunkProcessingEvents;
                
                    // Same retry loop as add, using Delegate.Remove instead of Delegate.Combine.
                    do
                    {
                        handler2 = handler;
                        EventHandler<T[]> value2 = (EventHandler<T[]>)Delegate.Remove(handler2, value);
                        handler = Interlocked.CompareExchange<EventHandler<T[]>>(ref this.chunkProcessingEvents, value2, handler2);
                    }
                    while (handler != handler2);
                
            }
        }
    }
}
