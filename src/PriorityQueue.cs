using System.Collections;
using System.Collections.Generic;
using System;
public class PriorityQueue<TElement, TPriority> 
    where TPriority : IComparable<TPriority>
{
    private readonly List<(TElement Element, TPriority Priority)> elements = new();
    public int Count => elements.Count;
    /// <summary>
    /// Peek reads index 0 without removing it, and throws on an empty queue rather than returning a
    /// default.
    /// </summary>
    public TElement Peek()
    {
        if (elements.Count == 0)
            throw new InvalidOperationException("Queue is empty");
        return elements[0].Element;
    }

    /// <summary>
    /// Adds the element and sifts it up the binary min-heap, so index 0 always holds the least
    /// priority.
    /// </summary>
    public void Enqueue(TElement element, TPriority priority)
    {
        elements.Add((element, priority));
        int child = elements.Count - 1;
        while (child > 0)
        {
            int parent = (child - 1) / 2;
            if (elements[child].Priority.CompareTo(elements[parent].Priority) >= 0) break;
            (elements[child], elements[parent]) = (elements[parent], elements[child]);
            child = parent;
        }
    }

    /// <summary>
    /// Removes and returns the element of least priority; throws on an empty queue as Peek does.
    /// </summary>
    public TElement Dequeue()
    {
        TElement first = Peek();
        int last = elements.Count - 1;
        elements[0] = elements[last];
        elements.RemoveAt(last);
        int parent = 0;
        while (true)
        {
            int smallest = parent;
            int left = parent * 2 + 1, right = left + 1;
            if (left < elements.Count && elements[left].Priority.CompareTo(elements[smallest].Priority) < 0) smallest = left;
            if (right < elements.Count && elements[right].Priority.CompareTo(elements[smallest].Priority) < 0) smallest = right;
            if (smallest == parent) break;
            (elements[smallest], elements[parent]) = (elements[parent], elements[smallest]);
            parent = smallest;
        }
        return first;
    }
}
