/*
 * Holds a fixed number of FIFO slots, one ConcurrentQueue per priority, and serves slot 0 first.
 * Enqueue, TryDequeue and TryPeek each lock on the instance itself, which is also SyncRoot and
 * also guards the Count field they keep in step with the slots. Outside code that locks SyncRoot
 * therefore blocks them. Enumeration and CopyTo walk the slots in priority order without taking
 * that lock.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace LORVAREL.Core.Util
{
	/// <summary>
	/// Implements a basic priority based queue (for simple items)
	/// </summary>
	/// <seealso cref="System.Collections.ICollection" />
    public class PrioritySlotQueue<T>:IEnumerable<T>, IReadOnlyCollection<T>, ICollection
	{
        #region code
        /// <summary>
        /// The array index is the priority, and a lower index is dequeued earlier.
        /// </summary>
        private ConcurrentQueue<T>[] queueList;

        /// <summary>
        /// Changed only inside the lock, by Enqueue and TryDequeue.
        /// </summary>
        public int Count { get; private set; }

        public int SlotCount { get => queueList.Length; }

        public bool IsSynchronized => true;

        public object SyncRoot => this;


        public PrioritySlotQueue(int slotCount)
        {
            Count = 0;
            // The slot count is fixed here. Zero slots make every Enqueue throw, and a negative
            // count throws OverflowException from the array creation.
            queueList = new ConcurrentQueue<T>[slotCount];
            for (int i = 0; i < slotCount; i++)
            {
                queueList[i] = new ConcurrentQueue<T>();
            }
        }

        public void Enqueue(T t, int priority)
        {
            if(priority<0)
            {
				throw new ArgumentOutOfRangeException(nameof(priority), "Priority can not be lesser than zero");
            }
            // Valid priorities run from 0 to SlotCount - 1.
            if(queueList.Length <= priority)
            {
				throw new ArgumentOutOfRangeException(nameof(priority), "Priority is higher than available slots");
            }
            lock (SyncRoot)
            {
                queueList[priority].Enqueue(t);
                Count++;
            }
        }

        public bool TryDequeue(out T t)
        {
            lock (SyncRoot)
            {
                // Example: after enqueuing "x" at priority 2 and then "y" at 0, the first dequeue
                // returns "y".
                foreach (var slot in queueList)
                {
                    if(slot.Count > 0 && slot.TryDequeue(out t))
                    {
                        Count--;
                        return true;
                    }
                }
            }
            t = default;
            return false;
        }

        public bool TryPeek(out T t)
        {
            lock (SyncRoot)
            {
                foreach (var slot in queueList)
                {
                    if (slot.Count > 0 && slot.TryPeek(out t))
                    {
                        return true;
                    }
                }
            }
            t = default;
            return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Items come out in the same order successive dequeues would return them: all of slot
            // 0, then slot 1, and so on.
            return queueList.SelectMany(x => x).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void CopyTo(Array array, int index)
        {
            foreach (var v in queueList)
            {
                ((ICollection)v).CopyTo(array, index);
                // Each slot's items are placed right after the previous slot's, so array needs
                // room for Count elements starting at index.
                index += v.Count;
			}
        }
        #endregion
    }
}
