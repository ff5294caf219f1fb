/*
 * Animates a number shown in a Unity Text by stepping through precomputed values over time,
 * counting up from 0 or down from the target. StartRoll builds the step list and enables the
 * component. Update then shows one step each time the delay has passed, reports each change
 * through an optional callback, and disables itself when the list runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Receives the step's change and whether the roll has finished.
/// </summary>
public delegate void RollNumberTextChange(int param, bool raiseComplete);


public class RollNumberText : MonoBehaviour {

    string _format = "{0}";

    Text _textCmp;
    /// <summary>
    /// Looks up the Text component on first use and caches it. Without one, values are stored but
    /// not shown.
    /// </summary>
    Text textCmp
    {
        get
        {
            if (_textCmp == null)
                _textCmp = GetComponent<Text>();
            return _textCmp;
        }
    }
    uint srcValue = 0;
    uint curVal = 0;
    public uint Value
    {
        get
        {
            return curVal;
        }
        set
        {
            curVal = value;
            if (textCmp != null)
                textCmp.text = string.Format(format, curVal);
        }
    }

    /// <summary>
    /// A new format takes effect only at the next Value assignment.
    /// </summary>
    public string format
    {
        get
        {
            return _format;
        }
        set
        {
            _format = value;
        }
    }

    List<uint> numbers = new List<uint>();

    public void SetEmpty()
    {
        if (textCmp != null)
            textCmp.text = string.Empty;
    }

    float timeDelay = 0;
    float lastUpdateTime = 0;
    bool reverseRoll = false;
    RollNumberTextChange onChangeCall = null;

    /// <summary>
    /// Starts disabled so that Update does nothing until StartRoll.
    /// </summary>
    void Awake()
    {
        enabled = false;
    }

    public void StartRoll(uint value, float rollTimeLen, uint changeTimes = 10, bool reverse = false,RollNumberTextChange onChange = null)
    {
        srcValue = value;

        // Nothing to animate, so the final value shows at once and the callback fires once with
        // (0, true); a roll still running stops.
        if(value == 0 || rollTimeLen <= 0 || changeTimes == 0)
        {
            enabled = false;
            if(onChange != null)
                onChange(0,true);

            Value = value;

            return;
        }

        // For example, a value of 25 with 10 changes gives 2, 5, 7, 10, 12, 15, 17, 20, 22, 25. A
        // value of 4 gives 1, 2, 3, 4.
        numbers.Clear();
        if (value <= changeTimes)
        {
            for (uint i = 1; i <= value; i++)
                numbers.Add(i);
        } else
        {
            // Whole-number steps, so the last one is the target exactly, however large.
            for(uint i=1;i<=changeTimes;i++)
            {
                numbers.Add((uint)((ulong)value * i / changeTimes));
            }
        }

        // The delay divides the time by changeTimes, not by the number of steps, so a value of 4
        // with 10 changes and 1 second finishes after about 0.4 seconds.
        timeDelay = (rollTimeLen / changeTimes);
        reverseRoll = reverse;
        onChangeCall = onChange;

        // For a reverse roll the target shows first. The list becomes 0 followed by every step
        // except the last, and Update reads it from the end, so 25 counts down 22, 20 … 0.
        if (reverse)
        {
            Value = value;
            numbers.Insert(0, 0);
            numbers.RemoveAt(numbers.Count - 1);
        }
        else
            Value = 0;

        lastUpdateTime = Time.time;
        enabled = true;

    }

    void Update()
    {
        if (numbers.Count == 0)
        {
            enabled = false;
            if (onChangeCall != null)
                onChangeCall(0, true);
            return;
        }
        if ((Time.time - lastUpdateTime) >= timeDelay)
        {
            lastUpdateTime = Time.time;
            uint step = 0;
            if (reverseRoll)
            {
                step = numbers[numbers.Count - 1];
                numbers.RemoveAt(numbers.Count - 1);
            }
            else
            {
                step = numbers[0];
                numbers.RemoveAt(0);
            }


            Value = step;

            int change = 0;

            if (reverseRoll)
            {
                // The unsigned subtraction wraps and the cast turns it back into the signed gap
                // from the start, so showing 22 after 25 reports -3. Forward rolls report the
                // shown value itself.
                change = (int)(Value - srcValue);
            }
            else
                change = (int)step;

            // The last step disables the component and reports its change as complete.
            if (numbers.Count == 0)
            {
                enabled = false;
                if (onChangeCall != null)
                    onChangeCall(change, true);
            }
            else
            {
                if (onChangeCall != null)
                    onChangeCall(change, false);
            }
        }
    }

}
