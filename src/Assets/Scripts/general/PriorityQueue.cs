/*
 * Keeps a binary min-heap in a list, ordered by priority and then by an insertion counter, so
 * equal priorities come out first in, first out. Add appends an entry and sifts it up. Pop moves
 * the last entry to the root and sifts it down. Remove filters the list and rebuilds the heap
 * bottom-up. Peek and Pop read index 0, so on an empty queue they throw from the list indexer.
 */
using System.Collections.Generic;

/// <summary>
/// A queue that hands out its items lowest priority value first (items of equal priority in the order they were added).
/// </summary>
public class PriorityQueue<T>
{
    private struct Entry
    {
        public T item;
        public float priority;
        public long order;
    }

    // Binary min-heap on (priority, order)
    private List<Entry> heap = new List<Entry>();
    /// <summary>
    /// Each Add takes the next value, so a later item always has a larger order than an earlier
    /// one.
    /// </summary>
    private long nextOrder;

    public int Count { get { return heap.Count; } }

    public void Add(T item, float priority)
    {
        heap.Add(new Entry { item = item, priority = priority, order = nextOrder++ });
        SiftUp(heap.Count - 1);
    }

    public T Peek()
    {
        return heap[0].item;
    }

    public T Pop()
    {
        T top = heap[0].item;
        // Moving the last entry into the root keeps the list a complete tree. With a single item
        // it copies the item onto itself, and the removal then leaves the list empty, so there is
        // nothing to sift.
        heap[0] = heap[heap.Count - 1];
        heap.RemoveAt(heap.Count - 1);
        if (heap.Count > 0)
        {
            SiftDown(0);
        }
        return top;
    }

    public bool Contains(System.Predicate<T> predicate)
    {
        foreach (Entry e in heap)
        {
            if (predicate(e.item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the items for which shouldRemove is true (asking once for each item), then calls onRemoved on each removed item.
    /// </summary>
    public void Remove(System.Predicate<T> shouldRemove, System.Action<T> onRemoved)
    {
        List<T> removed = new List<T>();
        List<Entry> kept = new List<Entry>();
        foreach (Entry e in heap)
        {
            if (shouldRemove(e.item))
            {
                removed.Add(e.item);
            }
            else
            {
                kept.Add(e);
            }
        }
        if (removed.Count == 0)
        {
            return;
        }
        heap = kept;
        // Sifts every parent down, from the last one at Count/2-1 back to the root. For example,
        // with 5 kept entries it sifts indices 1 and then 0.
        for (int i = heap.Count / 2 - 1; i >= 0; i--)
        {
            SiftDown(i);
        }
        // The callbacks run only after the heap is rebuilt, so an onRemoved that adds to or reads
        // this queue sees a valid heap.
        foreach (T item in removed)
        {
            onRemoved(item);
        }
    }

    private bool Before(Entry a, Entry b)
    {
        // Example: priority 1 goes before 2 whatever the order; for two entries of priority 2 with
        // orders 0 and 3, order 0 goes first.
        return a.priority < b.priority || (a.priority == b.priority && a.order < b.order);
    }

    private void SiftUp(int i)
    {
        while (i > 0)
        {
            // Children of i sit at 2i+1 and 2i+2, so index 5 has parent 2 and index 6 also has
            // parent 2.
            int parent = (i - 1) / 2;
            if (!Before(heap[i], heap[parent]))
            {
                return;
            }
            Swap(i, parent);
            i = parent;
        }
    }

    private void SiftDown(int i)
    {
        while (true)
        {
            int smallest = i;
            int left = 2 * i + 1;
            int right = left + 1;
            if (left < heap.Count && Before(heap[left], heap[smallest]))
            {
                smallest = left;
            }
            if (right < heap.Count && Before(heap[right], heap[smallest]))
            {
                smallest = right;
            }
            if (smallest == i)
            {
                return;
            }
            Swap(i, smallest);
            i = smallest;
        }
    }

    private void Swap(int a, int b)
    {
        Entry temp = heap[a];
        heap[a] = heap[b];
        heap[b] = temp;
    }
}
