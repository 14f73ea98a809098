/*
 * Caches values made by a creator function per key, for reads from many threads. Get reads the
 * dictionary without a lock, and a miss goes to AddValue. AddValue calls the creator outside the
 * lock, then under the lock copies the dictionary, adds the entry and swaps the reference, so a
 * reader never sees a dictionary while it is being changed.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private Dictionary<TKey, TValue> _store;
        private readonly object _lock = new object();
        private readonly Func<TKey, TValue> _creator;

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }

            _creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (_store == null)
            {
                return AddValue(key);
            }

            TValue value;
            if (!_store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key)
        {
            // Runs before the lock is taken, so two threads missing the same key can both call the
            // creator; the value already stored wins and the other is dropped.
            TValue created = _creator(key);

            lock (_lock)
            {
                if (_store == null)
                {
                    _store = new Dictionary<TKey, TValue>();
                    _store[key] = created;
                }
                else
                {
                    // double check locking
                    TValue value;
                    if (_store.TryGetValue(key, out value))
                    {
                        return value;
                    }

                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = created;

                    // replacing the whole reference means that if another thread is mid-read then they will still see the old version store
                    _store = newStore;
                }

                return created;
            }
        }
    }
}
