/*
 * Tracks a bounded integer that starts full: Add caps at the maximum, Remove floors at zero, and
 * percentage gives the current share of the maximum.
 */
using System;
using UnityEngine;

[Serializable]
public class Count
{
    private int _current;
    private int maximum;

    public int current
    {
        get
        {
            return _current;
        }
    }

    public Count(int max)
    {
        maximum = max;
        _current = maximum;
    }

    public void Add(int amount)
    {
        _current += amount;
        if (_current > maximum)
        {
            _current = maximum;
        }
    }

    public void Remove(int amount)
    {
        _current -= amount;
        // For example, with 3 left, Remove(5) gives -2, which is clamped to 0 and makes isDepleted
        // true.
        if (_current < 1)
        {
            _current = 0;
        }
    }

    public bool isDepleted
    {
        get
        {
            if (_current == 0)
            {
                return true;
            }
            return false;
        }
    }

    public float percentage
    {
        get
        {
            return (float)_current / maximum;
        }
    }
}
