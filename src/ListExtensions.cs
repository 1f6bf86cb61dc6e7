using System;
using System.Collections.Generic;

// List helpers: GetRangeSafe takes a range clipped to the list, so a page past the end is short or empty instead of throwing.
public static class ListExtensions
{
    public static List<T> GetRangeSafe<T>(this List<T> list, int index, int count)
    {
        int start = Math.Max(0, index);
        int end = Math.Min(list.Count, index + Math.Max(0, count));
        return start < end ? list.GetRange(start, end - start) : new List<T>();
    }
}
