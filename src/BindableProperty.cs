using System;
using System.Collections.Generic;

// A value that tells its listeners (old value, new value) when it changes.
public class BindableProperty<T>
{
    private T _value;

    public event Action<T, T> OnChanged;

    public T Value
    {
        get { return _value; }
        set
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }
            T old = _value;
            _value = value;
            if (OnChanged != null)
            {
                OnChanged(old, value);
            }
        }
    }
}
