// Stand-in for NGUI's BetterList<T>: a growable array with a public size.
using System;

public class BetterList<T>
{
    public T[] buffer = new T[8];
    public int size;

    public T this[int i]
    {
        get
        {
            // Indexes at or past size throw here; NGUI's BetterList reads buffer directly, so it
            // throws only past the buffer's length.
            if (i < 0 || i >= size)
                throw new IndexOutOfRangeException();
            return buffer[i];
        }
        set
        {
            if (i < 0 || i >= size)
                throw new IndexOutOfRangeException();
            buffer[i] = value;
        }
    }

    public void Add(T item)
    {
        if (size == buffer.Length)
            Array.Resize(ref buffer, buffer.Length * 2);
        buffer[size++] = item;
    }
}
