// Replacement for the NGUI library, written from the game's calls: BetterList, a growable list that
// hands out its buffer (the widgets' vertex lists and NGUI's own collections).
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size = 0;

	public delegate int CompareFunc(T left, T right);

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void AllocateMore(int min)
	{
		int len = buffer == null ? 0 : buffer.Length;
		int n = Math.Max(Math.Max(len << 1, 32), min);
		T[] b = new T[n];
		if (buffer != null && size > 0) Array.Copy(buffer, b, size);
		buffer = b;
	}

	/// <summary>Makes room for count more items, so that many AddNoAllocate calls need no growth.</summary>
	public void enought(int count)
	{
		if (buffer == null || size + count > buffer.Length) AllocateMore(size + count);
	}

	/// <summary>Adds an item into room reserved by enought().</summary>
	public void AddNoAllocate(T item)
	{
		buffer[size++] = item;
	}

	public void Trim()
	{
		if (size > 0)
		{
			if (size < buffer.Length)
			{
				T[] b = new T[size];
				Array.Copy(buffer, b, size);
				buffer = b;
			}
		}
		else buffer = null;
	}

	public void Clear() { size = 0; }

	public void Release() { size = 0; buffer = null; }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore(size + 1);
		buffer[size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore(size + 1);
		if (index > -1 && index < size)
		{
			Array.Copy(buffer, index, buffer, index + 1, size - index);
			buffer[index] = item;
			++size;
		}
		else Add(item);
	}

	public bool Contains(T item) { return IndexOf(item) != -1; }

	public int IndexOf(T item)
	{
		if (buffer == null) return -1;
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (cmp.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i == -1) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		if (index < size) Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T Pop()
	{
		if (buffer == null || size == 0) return default(T);
		T val = buffer[--size];
		buffer[size] = default(T);
		return val;
	}

	public T[] ToArray()
	{
		T[] b = new T[size];
		if (size > 0) Array.Copy(buffer, b, size);
		return b;
	}

	/// <summary>Stable sort (insertion order kept for equal items).</summary>
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}
}
