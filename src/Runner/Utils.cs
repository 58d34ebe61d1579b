/*
 * Searches a GameObject and its children depth-first for components. FindComponent returns the
 * first match, checking each object before its children in child order. FindAllComponent collects
 * every match, in the same order, into one list.
 */
using System.Collections.Generic;
using UnityEngine;


	namespace Runner{
	
	public class Utils{
	public static T FindComponent<T>(GameObject go) where T : Component
	{
		T t = go.GetComponent<T>();
		if (t != null)	return t;

		for (int i = 0; i < go.transform.childCount; ++i)
		{
			t = FindComponent<T>(go.transform.GetChild(i).gameObject);
			if (t != null)	return t;
		}
		return null;
	}

	public static T[] FindAllComponent<T>(GameObject go) where T : Component
	{
		List<T> tList = new List<T>();
		FindAllComponent<T>(go, tList);
		return tList.ToArray();
	}

	public static void FindAllComponent<T>(GameObject go, List<T> tList) where T : Component
	{
		T[] tArray = go.GetComponents<T>();
		if (tArray != null && tArray.Length != 0)
			tList.AddRange(tArray);

		for (int i = 0; i < go.transform.childCount; ++i)
		{
			FindAllComponent<T>(go.transform.GetChild(i).gameObject, tList);
		}
	}

	}
	}
