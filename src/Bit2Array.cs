using System.Collections.Generic;
using UnityEngine;
    
public class Bit2Array
{
	protected byte[] mData;
    protected int mStart;
	    
	protected int mWidth;
	protected int mHeight;
            
	/// <summary>
	/// Rounds bits up to whole bytes: 20 bits need 3 bytes, 16 bits need 2.
	/// </summary>
	public static int GetBitSize(int l)
	{
		return l/8 + (l % 8 == 0 ? 0 : 1);
	}
	
	public Bit2Array( )
	{
	}
	public Bit2Array(int width, int height)
	{
		mWidth = width;
		mHeight = height;
	    int l = width * height;
        if(l % 8 == 0)
		    mData = new byte[l/8];
        else
		    mData = new byte[l/8 + 1];
	}
	
	public int GetByteLenght()
    {
        return GetBitSize(mWidth * mHeight);
    }

	//每次进行位操作前计算偏移量
    //临时标量
    static int temp_pos = 0;        //原p值
	/// <summary>
	/// These scratch values are static and shared by every instance. Each Offset call must be
	/// followed by its own read or write before any other Bit2Array call.
	/// </summary>
	static int temp_index = 0;      //实际读取地址
	static int temp_offset = 0;     //偏移量
    //Position in the byte is calculated: value = x + y * width;
    //From that the starting bit and index of the byte is calculated (by dividing by 8 and ceiling - getting the remainder)
    //To retreive the bit we just shift the byte by a calculated amount(offset) and use the bitwise and byte operator.


    public int start_position { get { return mStart; } set { mStart = value; } }
    /// <summary>
    /// Replaces only the buffer and keeps start and size. The pool uses it after growing the shared
    /// array.
    /// </summary>
    public void SetData(byte[] d) { mData = d; }

	public int Width
    {
        get { return mWidth;}
    }
    public int Height
    {
        get { return mHeight; }
    }
	/// <summary>
	/// Points this view at a slice of a shared buffer beginning at byte strat. Existing bits are
	/// not cleared.
	/// </summary>
	public void Reset(byte[] data, int strat, int width, int height)
	{
		mData = data;
        mStart = strat;
		mWidth = width;
		mHeight = height;
	}
    //Computes useful numbers that will be used for computations
    protected void Offset(int x, int y)
    {
        // Example: width 5, cell (3,2) gives pos 13, which is byte mStart + 1, bit 5.
        temp_pos = y * mWidth + x;
        temp_index = mStart + temp_pos / 8;
		temp_offset = temp_pos % 8;
    }
    //Returns the bit
    public bool Get(int x, int y)
    {
        Offset(x, y);
        //Use a bit mask in order to get the n bit in the byte
        //128 = 10000000, 64 = 01000000, 32 = 00100000, 16 = 00010000
        //8 = 00001000, 4 = 00000100, 2 = 00000010, and 1 = 00000001
        if ( (mData[temp_index] & (1 << (temp_offset % 8))) == 0)
        {
            return false;
        } else{
            return true;
        }
    }

    public void Set(int x, int y, bool value)
    {
        Offset(x, y);
        if(value)
        {
            mData[temp_index] = (byte)(mData[temp_index] | (1 << (temp_offset % 8)));
        }
        else
        {
            mData[temp_index] = (byte)(mData[temp_index] & ~(1 << (temp_offset % 8)));
        }
    }

    public bool this[int x, int y]
    {
        get { return Get(x, y); }
        set { Set(x, y, value); }
    }
}

/// <summary>
/// Pool that carves every Bit2Array out of one shared byte array. Views hold byte offsets, so
/// compaction and growth rewrite their start and buffer.
/// </summary>
public class Bit2ArrayBuf
{
	private static List<Bit2Array> EmptyList = null;
	private static List<Bit2Array> UsedList;
	private static byte[] bytes;
	private static int offset;

	private static void Init()
	{
		// Created lazily on the first Get. Free relies on this having run.
		if (EmptyList == null)
		{
			EmptyList = new List<Bit2Array>(128);
			UsedList = new List<Bit2Array>(128);
			bytes = new byte[10240*3];
		}
	}

	private static System.Comparison<Bit2Array> su;
	private static void SortUsedList()
	{
		UsedList.Sort((Bit2Array x, Bit2Array y) =>
		{
			return x.start_position.CompareTo(y.start_position);
		});
	}

	//返回的必须重新赋值 因为长度或者启始地址可能变了
	public static Bit2Array Get(int width, int height)
	{
		Init();

		Bit2Array bit;
		// Recycled arrays keep whatever bits the slice held before. Callers must write every cell
		// they read.
		if (EmptyList.Count == 0)
			bit = new Bit2Array();
		else
		{
			bit = EmptyList[EmptyList.Count - 1];
			EmptyList.RemoveAt(EmptyList.Count - 1);
		}

		int subBytlen = Bit2Array.GetBitSize(width * height);
		if (bytes.Length - offset < subBytlen)
		{
			int usedBytlen = 0;
			for (int i = 0; i < UsedList.Count; ++i)
				usedBytlen += UsedList[i].GetByteLenght();
			// Freed arrays leave holes. Counting only live arrays shows whether compaction alone
			// can make room.
			int freeBytLen = bytes.Length - usedBytlen;

			//整理占用的内存即可
			if (freeBytLen >= subBytlen)
			{
				// Ascending start order lets each block slide toward the front without overwriting
				// a block still waiting to move.
				SortUsedList();

				offset = 0;
				for (int i = 0; i < UsedList.Count; ++i )
				{
                    System.Array.Copy(bytes, UsedList[i].start_position, bytes, offset, UsedList[i].GetByteLenght());
					UsedList[i].start_position = offset;
                    offset += UsedList[i].GetByteLenght();
				}
			}
			else
			{
				// At least doubles: a 30720-byte buffer that needs 100 more bytes grows to 61440.
				int length = Mathf.Max(bytes.Length * 2, (bytes.Length + subBytlen));

				System.Array.Resize(ref bytes, length);
				// Resize allocates a new array. Every live view must be repointed, or it keeps
				// using the old one.
				for (int i = 0; i < UsedList.Count; ++i)
					UsedList[i].SetData(bytes);

				Debuger.WarningLog("Bit2Array Reset:{0}", length);
			}
		}

		bit.Reset(bytes, offset, width, height);
		offset += bit.GetByteLenght();

		UsedList.Add(bit);
		return bit;
	}

	/// <summary>
	/// Bytes are not released here. The slice is reclaimed only by the next compaction inside Get.
	/// </summary>
	public static void Free(Bit2Array bit)
	{
		EmptyList.Add(bit);
		UsedList.Remove(bit);
	}
}
