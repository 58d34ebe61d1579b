// Replacement for the NGUI library, written from the game's calls: BetterList, a list whose backing
// array (buffer) and count (size) are open to its users, as the geometry fill code writes vertices
// straight into it.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void Grow(int needed)
	{
		int capacity = buffer == null ? 8 : buffer.Length;
		while (capacity < needed) capacity *= 2;
		if (buffer == null || capacity > buffer.Length) Array.Resize(ref buffer, capacity);
	}

	/// <summary>Reserves room for count more items (for AddNoAllocate).</summary>
	public void enought(int count) { Grow(size + count); }

	/// <summary>Appends into room reserved with enought().</summary>
	public void AddNoAllocate(T item) { buffer[size++] = item; }

	public void Add(T item)
	{
		Grow(size + 1);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public bool Remove(T item)
	{
		int at = buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size);
		if (at < 0) return false;
		--size;
		Array.Copy(buffer, at + 1, buffer, at, size - at);
		buffer[size] = default(T);
		return true;
	}
}
