/*
 * Holds small sample types. TestEnumable keeps a number array, which its constructor sorts, and a
 * string array read and written through a bounds-checked indexer. TestEnumator meets the
 * enumerator and parent contracts with members that return fixed values, and Test overrides two of
 * them only to forward to TestEnumator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TestEnumable
{
    public int[] t= { 2, 1, 3, 4 };
    public string[] s = { "a", "b", "c", "d" };

    public TestEnumable()
    {
        // Sorting in the constructor makes enumeration yield 1, 2, 3, 4 instead of the declared
        // order 2, 1, 3, 4.
        Array.Sort(t);
    }

    public IEnumerator GetEnumerator()
    {
        // Enumerates the sorted int array, so a foreach over an instance visits the boxed ints of
        // t; the strings in s are reached only through the indexer.
        return t.GetEnumerator();
    }

    public string this[int index]
    {
        set 
        {
            // A write outside 0 to s.Length-1 is dropped without an exception.
            if(index >= 0 && index < s.Length)
            {
                s[index] = value;
            }           
        }
        get
        {
            if(index >= 0 && index < s.Length)
            {
                return s[index];
            }
            // Any out-of-range read, such as index -1 or 4, returns "c" instead of throwing.
            return "c";
        }
    }

}

public class TestEnumator : TestEnumatorParent,IEnumerator,IDisposable,ITest
{
    /// <summary>
    /// Always reports another element, and Current is always 1, so a foreach over this enumerator
    /// ends only through its own break or return.
    /// </summary>
    public bool MoveNext()
    {
        return true;
    }

    public object Current
    {
        get { return 1; }
    }

    public void Reset()
    {
        
    }

    public void Dispose()
    {
        
    }

    public void Play()
    {
        
    }

    public override void GetIndex()
    {
        
    }

    protected override void PriGetIndex()
    {
        
    }

    public override string RGetStr()
    {
        return string.Empty;        
    }

    public override string PriRGetStr()
    {
        return string.Empty;        
    }

    public override void Show()
    {
        
    }

    protected override void ShowOther()
    {
        base.ShowOther();
    }

    public override int index
    {
        get
        {
            return 1;
        }
        set
        {
            value = 1;
        }
    }

    protected override string priStr
    {
        get
        {
            return string.Empty;
        }
        set
        {
            value = string.Empty;
        }
    }

    public override int realIndex
    {
        get
        {
            return 1;
        }
        set
        {
            value = 1;
        }
    }

    public override string str
    {
        get
        {
            return string.Empty;
        }
        set
        {
            value = string.Empty;
        }
    }

}

public class Test : TestEnumator
{
    protected override string priStr
    {
        get
        {
            return base.priStr;
        }
        set
        {
            base.priStr = value;
        }
    }

    public override void GetIndex()
    {
        base.GetIndex();
    }
}
