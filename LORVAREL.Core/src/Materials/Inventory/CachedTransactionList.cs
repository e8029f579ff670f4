/*
 * Tracks a quantity over time as a starting amount plus a time-sorted list of signed transactions,
 * and answers what the amount was at any moment. Instead of summing from the start on every query,
 * it caches the running sum up to the last transaction at or before the start of today; queries
 * then walk forward or backward from that point. Each add inserts, merges or sorts into the list,
 * moves the cache to fit, and updates a separate total over all transactions. Adds, queries, Clone
 * and ReplaceWithDataFrom lock on the instance; QuantityUntilInfinity and the Transactions getter
 * do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Materials.Inventory
{
    public class CachedTransactionList<T> where T : class, IQuantityTransaction
    {
        /// <summary>
        /// The amount before any transaction.
        /// </summary>
        private decimal _quantity_Initial;
        /// <summary>
        /// Initial amount plus every added transaction, including ones dated after today.
        /// </summary>
        private decimal _quantityCached_All;
        /// <summary>
        /// Initial amount plus transactions 0 through _currentCached_index.
        /// </summary>
        private decimal _currentCached_quantity;
        /// <summary>
        /// Position of the last transaction at or before the start of today, or -1 when no cache
        /// exists.
        /// </summary>
        private int _currentCached_index;

        /// <summary>
        /// Kept sorted by _comparer; every cache calculation depends on this order.
        /// </summary>
        private readonly List<T> _transactions;

        private readonly IComparer<T> _comparer;

        /// <summary>
        /// Starts from the today cache and walks forward to the current instant.
        /// </summary>
        public decimal Quantity => QuantityUntil(DateTimeOffset.Now);

        /// <summary>
        /// Returns the live internal list; changing it directly leaves the cached sums out of step.
        /// </summary>
        public List<T> Transactions => _transactions;

        /// <summary>
        /// Inserts one transaction in sorted position, then moves the cache so it again ends at the
        /// start of today.
        /// </summary>
        public void AddTransaction(T transaction)
        {
            lock (this)
            {
                var startOfToday = new DateTimeOffset(DateTime.Today);

                var index = _transactions.AddSorted(transaction, _comparer);

                // With no cache yet, one is built only if some transaction lies at or before
                // today's start; otherwise the cache stays at -1.
                if (_currentCached_index < 0)
                {
                    if (transaction.Time <= startOfToday || _transactions.First().Time <= startOfToday)
                    {
                        _currentCached_quantity = QuantityUntil_fromInitial(startOfToday, out _currentCached_index);
                    }
                }
                else
                {
                    // Inserting at or before the cached position pushes the cached transaction up
                    // one slot, so index and sum shift to include the new one. Example: cache at 3
                    // with sum 40, a transaction of 5 lands at index 1, giving cache at 4 with sum
                    // 45.
                    if (!(_currentCached_index < index))
                    {
                        _currentCached_index++;
                        _currentCached_quantity += transaction.Quantity;
                    }
                    // Walks from the adjusted cache to today's start, which also picks up a new
                    // transaction placed just after the cached one; the out argument writes
                    // straight into the field.
                    _currentCached_quantity = QuantityUntil(startOfToday, out _currentCached_index);
                }
                _quantityCached_All += transaction.Quantity;
            }
        }

        /// <summary>
        /// Add some ordered transactions. (compared by using 'IComparer')
        /// Faster as "AddTransaction"
        /// </summary>
        public void AddTransactions_Sorted(IList<T> transactions)
        {
            // An empty batch changes nothing.
            if (transactions.Count == 0)
                return;

            lock(this)
            {
                // Keeps the cached transaction itself, because its index shifts when the list
                // grows.
                var oldCachedIndexTransaction = _currentCached_index < 0 ? null : _transactions[_currentCached_index];
                var startOfToday = new DateTimeOffset(DateTime.Today);

                // The whole batch sorts after the existing list, so it is appended; the
                // comparisons are strict, so a tie at a boundary falls through to the later
                // branches.
                if (_transactions.Count == 0 || _comparer.Compare(_transactions.Last(), transactions.First()) < 0)
                {
                    _transactions.AddRange(transactions);
                }
                else if (_comparer.Compare(_transactions.First(), transactions.Last()) > 0)
                {
                    // The whole batch sorts before the existing list, so it goes in front.
                    _transactions.InsertRange(0, transactions);
                }
                else if (_transactions.Count + transactions.Count <= 10)
                {
                    _transactions.AddRange(transactions);
                    _transactions.Sort(_comparer);
                }
                else
                {
                    /**
                     * Summary: 
                     * If both collections ordered, mergesort is the fastest for big collections.
                     * (it's use the ordedering)
                     **/
                    var merged = _transactions.MergeSorted(transactions, _comparer);
                    _transactions.Clear();
                    _transactions.AddRange(merged);
                }

                if (_currentCached_index < 0)
                {
                    if (transactions.First().Time <= startOfToday || _transactions.First().Time <= startOfToday)
                    {
                        _currentCached_quantity = QuantityUntil_fromInitial(startOfToday, out _currentCached_index);
                    }
                }
                else
                {
                    // The batch lies entirely after the cached transaction, so positions up to the
                    // cache are unchanged and only a forward walk is needed.
                    if (_comparer.Compare(oldCachedIndexTransaction, transactions.First()) < 0)
                    {
                        _currentCached_quantity = QuantityUntil(startOfToday, out _currentCached_index);
                    }
                    else if (_comparer.Compare(oldCachedIndexTransaction, transactions.Last()) > 0)
                    {
                        // The batch lies entirely before the cache, so it moves by the batch count
                        // and absorbs the batch sum. Example: cache at 4 with sum 50, batch of 1,
                        // 2, 3 gives cache at 7 with sum 56, then the walk to today's start.
                        _currentCached_quantity += transactions.Sum(x => x.Quantity);
                        _currentCached_index += transactions.Count;
                        _currentCached_quantity = QuantityUntil(startOfToday, out _currentCached_index);
                    }
                    else
                    {
                        // The batch overlaps the cached position, so the cache is rebuilt from the
                        // initial amount.
                        _currentCached_quantity = QuantityUntil_fromInitial(startOfToday, out _currentCached_index);
                    }
                }

                foreach (var item in transactions)
                    _quantityCached_All += item.Quantity;
            }
        }

        /// <summary>
        /// Discards the index so a query never moves the cache.
        /// </summary>
        public decimal QuantityUntil(DateTimeOffset time)
        {
            lock(this)
                return QuantityUntil(time, out var _);
        }

        /// <summary>
        /// Includes transactions dated after now.
        /// </summary>
        public decimal QuantityUntilInfinity()
        {
            return _quantityCached_All;
        }

        /// <summary>
        /// Answers from the cache when one exists and reports the position of the last transaction
        /// included, or -1.
        /// </summary>
        private decimal QuantityUntil(DateTimeOffset time, out int index)
        {
            lock (this)
            {
                // With no transaction at or before time, the answer is the initial amount.
                if (_transactions.Count == 0 || _transactions.First().Time > time)
                {
                    index = -1;
                    return _quantity_Initial;
                }
                if (_currentCached_index < 0)
                    return QuantityUntil_fromInitial(time, out index);

                var lastTransation = _transactions[_currentCached_index];
                var sum = _currentCached_quantity;

                // Walks backward, subtracting transactions later than time. Example: initial 0,
                // quantities of 5 on days 1 to 4, cache at index 2 with sum 15; for day 1.5,
                // indices 2 and 1 are subtracted, giving 5 with index 0.
                if (time < lastTransation.Time)
                {
                    int i;
                    for (i = _currentCached_index; i >= 0; i--)
                    {
                        var currentTransaction = _transactions[i];
                        if (currentTransaction.Time > time)
                            sum -= currentTransaction.Quantity;
                        else
                        {
                            break;
                        }
                    }
                    index = i;
                }
                else
                {
                    // Walks forward, adding transactions at or before time; for day 4 in the same
                    // example, index 3 is added, giving 20 with index 3.
                    int i;
                    for (i = _currentCached_index + 1; i < _transactions.Count; i++)
                    {
                        var currentTransaction = _transactions[i];
                        if (currentTransaction.Time <= time)
                            sum += currentTransaction.Quantity;
                        else
                        {
                            break;
                        }
                    }
                    index = i - 1;
                }
                return sum;
            }
        }

        /// <summary>
        /// Sums from the initial amount and stops at the first later transaction, relying on the
        /// sort order.
        /// </summary>
        private decimal QuantityUntil_fromInitial(DateTimeOffset time)
        {
            var sum = _quantity_Initial;
            foreach (var item in _transactions)
                if (item.Time <= time)
                    sum += item.Quantity;
                else
                {
                    break;
                }
            return sum;
        }

        private decimal QuantityUntil_fromInitial(DateTimeOffset time, out int index)
        {
            var sum = _quantity_Initial;
            for (index = 0; index < _transactions.Count; index++)
            {
                var item = _transactions[index];
                if (item.Time <= time)
                    sum += item.Quantity;
                else
                {
                    break;
                }
            }
            // The loop leaves index on the first excluded position or on Count, so stepping back
            // one names the last included transaction, or -1 when none is.
            index--;
            return sum;
        }

        /// <summary>
        /// The cache starts empty and the overall total starts at the initial amount.
        /// </summary>
        public CachedTransactionList(decimal quantity, IComparer<T> comparer)
        {
            _quantity_Initial = quantity;
            _quantityCached_All = _quantity_Initial;
            _comparer = comparer;
            _currentCached_index = -1;
            _transactions = new List<T>();
        }

        /// <summary>
        /// The copy gets its own list but refers to the same transaction objects and the same
        /// comparer.
        /// </summary>
        public CachedTransactionList<T> Clone()
        {
            lock(this)
            {
                var cloned = new CachedTransactionList<T>(_quantity_Initial, _comparer)
                {
                    _currentCached_index = _currentCached_index,
                    _currentCached_quantity = _currentCached_quantity,
                    _quantityCached_All = _quantityCached_All
                };

                cloned._transactions.AddRange(_transactions);

                return cloned;
            }
        }

        /// <summary>
        /// Copies state, cache and transactions from src while holding both locks; this list keeps
        /// its own comparer.
        /// </summary>
        public void ReplaceWithDataFrom(CachedTransactionList<T> src)
        {
            lock(this)
            {
                lock(src)
                {
                    _quantity_Initial = src._quantity_Initial;
                    _currentCached_index = src._currentCached_index;
                    _currentCached_quantity = src._currentCached_quantity;
                    _quantityCached_All = src._quantityCached_All;

                    _transactions.Clear();
                    _transactions.AddRange(src._transactions);
                }
            }
        }
    }
}
