/*
 * Holds a reusable Vector3 buffer whose logical Length can trail its allocated size.
 */
using UnityEngine;

public class MyVector3Array
{
    public Vector3[] array;
    public int Length;


    public MyVector3Array()
    {
        array = new Vector3[0];
    }


    public void SetSize(int lenght)
    {
        // Growing allocates double, e.g. 5 gives 10, discarding old values; shrinking keeps the
        // buffer.
        if (lenght > array.Length) array = new Vector3[lenght * 2];
        Length = lenght;
    }

}
