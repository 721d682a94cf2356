// Stand-in for Wintellect.PowerCollections (not served here): the MultiDictionary members that
// SOLRELIO's ClientFdaDevice calls. Each key holds a list of values; duplicates of one value under
// one key are kept only when allowDuplicateValues is true.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public class MultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> _items = new Dictionary<TKey, List<TValue>>();
        private readonly bool _allowDuplicateValues;

        public MultiDictionary(bool allowDuplicateValues)
        {
            _allowDuplicateValues = allowDuplicateValues;
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!_items.TryGetValue(key, out list))
                _items[key] = list = new List<TValue>();
            if (_allowDuplicateValues || !list.Contains(value))
                list.Add(value);
        }

        public bool Remove(TKey key, TValue value)
        {
            List<TValue> list;
            if (!_items.TryGetValue(key, out list) || !list.Remove(value))
                return false;
            if (list.Count == 0)
                _items.Remove(key);
            return true;
        }

        public bool Contains(TKey key, TValue value)
        {
            List<TValue> list;
            return _items.TryGetValue(key, out list) && list.Contains(value);
        }

        public bool ContainsKey(TKey key)
        {
            return _items.ContainsKey(key);
        }

        public ICollection<TValue> this[TKey key]
        {
            get
            {
                List<TValue> list;
                // Returns a copy, so adding to or removing from it leaves the dictionary
                // unchanged; PowerCollections returns a live view that writes through.
                return _items.TryGetValue(key, out list) ? list.ToList() : new List<TValue>();
            }
        }

        public ICollection<TValue> Values
        {
            get { return _items.Values.SelectMany(v => v).ToList(); }
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, List<TValue>> pair in _items.ToList())
                yield return new KeyValuePair<TKey, ICollection<TValue>>(pair.Key, pair.Value.ToList());
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
