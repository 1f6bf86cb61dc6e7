using System;
using System.Collections.Generic;

// A dictionary with string keys compared ordinally.
public class SODictionary<T> : Dictionary<string, T>
{
    public SODictionary() : base(StringComparer.Ordinal)
    {
    }
}
