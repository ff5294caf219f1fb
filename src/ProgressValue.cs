/// <summary>
/// Tracks a clamped integer value against a maximum and caches the fraction value/max in _progress.
/// Every setter calls cac, so the cached fraction follows the latest change. As a struct, it is
/// copied on assignment, and a default instance has value 0, max 0, progress 0, and both IsFull and
/// HasMax true.
/// </summary>
public struct ProgressValue
{

    private float _progress;

    private int _value;

    public bool IsFull
    {
        get { return _value >= _max; }
    }

    /// <summary>
    /// Negative input sets both the value and the max to 0. Otherwise both become the input, so
    /// progress starts at 1.
    /// </summary>
    public int Init
    {
        set
        {
            if (value < 0)
            {
                _value = _max = 0;
            } else
            {
                _value = _max = value;
            }
            cac();
        }
    }

    public float progressValue
    {
        get
        {
            return _progress;
        }
    }

    public int Value
    {
        get
        {
            return _value;
        }
        // The value is clamped to 0..max. With max 120, setting 150 stores 120.
        set
        {
            _value = value;
            if (_value < 0)
                _value = 0;
            if (_value > _max)
                _value = _max;
            cac();
        }
    }

    private int _max;

    public int MaxValue
    {
        get
        {
            return _max;
        }
        // Changing the max does not clamp the current value. Lowering it from 120 to 60 while the
        // value is 90 makes progress 1.5 until Value is set again.
        set
        {
            _max = value;
            if (_max < 0)
                _max = 0;
            cac();
        }
    }

    public bool HasMax
    {
        get
        {
            return _value == _max;
        }
    }

    void cac()
    {
        // A zero max or a zero value gives progress 0, which avoids dividing by zero. For example,
        // 30 of 120 gives 0.25.
        if (_max <= 0 || _value <= 0)
            _progress = 0;
        else
            _progress = _value * 1f / _max;
    }
}
