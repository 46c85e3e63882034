using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// Peek reads index 0 without removing it, and throws on an empty queue rather than returning a
/// default.
/// </summary>
public class PriorityQueue<TElement, TPriority> 
    where TPriority : IComparable<TPriority>
{
    private readonly List<(TElement Element, TPriority Priority)> elements = new();
    public int Count => elements.Count;
    public TElement Peek()
    {
        if (elements.Count == 0)
            throw new InvalidOperationException("Queue is empty");
        return elements[0].Element;
    }
}
