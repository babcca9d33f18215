/*
 * Keeps a stack in a List whose last element is the top, so Push and Pop touch only the end.
 */
using System.Collections.Generic;

/// <summary>
/// Last in, first out list.
/// </summary>
public class StackList<T>
{
    private List<T> items = new List<T>();

    public void Push(T item)
    {
        items.Add(item);
    }

    public T Pop()
    {
        T item = Peek();
        items.RemoveAt(items.Count - 1);
        return item;
    }

    public T Peek()
    {
        // On an empty stack the index is -1, which throws ArgumentOutOfRangeException for Peek and
        // Pop alike.
        return items[items.Count - 1];
    }

    public int GetStackCount()
    {
        return items.Count;
    }
}
