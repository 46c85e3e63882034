using System;
using System.Collections.Generic;
using Xunit;

public class RuleTests
{
    [Fact]
    public void PriorityQueueGivesLeastPriorityFirst()
    {
        var queue = new PriorityQueue<string, float>();
        foreach (float priority in new[] { 4f, 1f, 5f, 3f, 2f, 1f, 0.5f })
            queue.Enqueue("at " + priority, priority);
        var order = new List<string>();
        while (queue.Count > 0) order.Add(queue.Dequeue());
        Assert.Equal(new[] { "at 0.5", "at 1", "at 1", "at 2", "at 3", "at 4", "at 5" }, order);
        Assert.Throws<InvalidOperationException>(() => queue.Dequeue());
    }
}
