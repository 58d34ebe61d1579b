/// <summary>
/// An efficient two-dimensional array that can be reallocated without creating a new instance.
/// </summary>

using UnityEngine;

public class Array2D<T>
{
    private T[]	mData;
	 
	protected int mWidth;
	protected int mHeight;
		
	public Array2D(int x, int y)
	{
		mData = new T[x * y];
		
		mWidth = x;
		mHeight = y;
	}
	
	/// <summary>
	/// Storage only grows. A smaller size keeps the larger buffer and its old contents.
	/// </summary>
	public void Reset(int x, int y)
	{
		if (mData.Length < x * y)
		{
			mData = null;
			mData = new T[x * y];
			Debuger.WarningLog("Array2D<T> Reset({0},{1})",x,y);
		}
		
		mWidth = x;
		mHeight = y;
	}
	
	/// <summary>
	/// Row-major layout, index = y * width + x. An x past the width lands in the next row.
	/// </summary>
	public T this[int x, int y]
    {
        get { return mData[y * mWidth + x]; }
        set { mData[y * mWidth + x] = value; }
    }
}
