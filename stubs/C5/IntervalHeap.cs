// Stand-in for the C5 collections package (not served here): the priority queue members that
// SOLRELIO's DataSource and ChannelBase call. A binary min-heap ordered by the items' CompareTo,
// with handles that follow their entry so that Delete(handle) removes it wherever it stands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace C5
{
    public enum MemoryType { Normal }

    public interface IPriorityQueueHandle<T> { }

    public interface IPriorityQueue<T> : IEnumerable<T>
    {
        int Count { get; }
        bool Add(ref IPriorityQueueHandle<T> handle, T item);
        T DeleteMin();
        T Delete(IPriorityQueueHandle<T> handle);
    }

    public class IntervalHeap<T> : IPriorityQueue<T>
    {
        private sealed class Handle : IPriorityQueueHandle<T>
        {
            public T Item;
            public int Index = -1;
        }

        private readonly List<Handle> _heap = new List<Handle>();
        private readonly IComparer<T> _comparer;

        public IntervalHeap() : this(MemoryType.Normal) { }

        public IntervalHeap(MemoryType memoryType)
        {
            _comparer = Comparer<T>.Default;
        }

        public int Count { get { return _heap.Count; } }

        public bool Add(ref IPriorityQueueHandle<T> handle, T item)
        {
            Handle h = new Handle { Item = item, Index = _heap.Count };
            _heap.Add(h);
            Up(h.Index);
            handle = h;
            return true;
        }

        public T DeleteMin()
        {
            // An empty heap throws InvalidOperationException in this stub, where C5 throws its
            // NoSuchItemException.
            if (_heap.Count == 0)
                throw new InvalidOperationException("Heap is empty");
            return RemoveAt(0);
        }

        public T Delete(IPriorityQueueHandle<T> handle)
        {
            Handle h = handle as Handle;
            // A handle not in the heap throws ArgumentException here, where C5 throws
            // InvalidPriorityQueueHandleException.
            if (h == null || h.Index < 0 || h.Index >= _heap.Count || _heap[h.Index] != h)
                throw new ArgumentException("Invalid handle", "handle");
            return RemoveAt(h.Index);
        }

        private T RemoveAt(int index)
        {
            Handle removed = _heap[index];
            int last = _heap.Count - 1;
            Swap(index, last);
            _heap.RemoveAt(last);
            removed.Index = -1;
            if (index < _heap.Count)
            {
                Up(index);
                Down(index);
            }
            return removed.Item;
        }

        private void Up(int i)
        {
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (_comparer.Compare(_heap[i].Item, _heap[parent].Item) >= 0)
                    break;
                Swap(i, parent);
                i = parent;
            }
        }

        private void Down(int i)
        {
            while (true)
            {
                int left = 2 * i + 1, right = left + 1, smallest = i;
                if (left < _heap.Count && _comparer.Compare(_heap[left].Item, _heap[smallest].Item) < 0)
                    smallest = left;
                if (right < _heap.Count && _comparer.Compare(_heap[right].Item, _heap[smallest].Item) < 0)
                    smallest = right;
                if (smallest == i)
                    return;
                Swap(i, smallest);
                i = smallest;
            }
        }

        private void Swap(int a, int b)
        {
            Handle t = _heap[a];
            _heap[a] = _heap[b];
            _heap[b] = t;
            _heap[a].Index = a;
            _heap[b].Index = b;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a snapshot, so changing the heap meanwhile doesn't throw, unlike C5's
            // enumerators, which throw CollectionModifiedException.
            foreach (Handle h in _heap.ToArray())
                yield return h.Item;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
