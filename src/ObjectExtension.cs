/*
 * List and StringBuilder extension helpers, plus ref-taking delegates that let a callback edit
 * list elements in place.
 */
using System.Collections.Generic;
using Runner;
using UnityEngine;

public static class ObjectExtension
{
  public delegate void Action<T> (ref T obj);
  public delegate void Action<T, T1> (ref T obj,T1 param);

  public static T pop_back<T>(this List<T> l)
  {
     // Both pop_back and back throw ArgumentOutOfRangeException on an empty list.
     T t = l[l.Count - 1];
     l.RemoveAt(l.Count - 1);
     return t;
  }
  public static T back<T>(this List<T> l)
  {
     return l[l.Count - 1];
  }

  public static void Alter<T, T1>(this List<T> l, int index, ObjectExtension.Action<T, T1> fun, T1 param)
  {
    // The element is copied out, changed by reference and written back, so struct elements change
    // in the list and not only in a copy.
    var obj = l[index];
    fun(ref obj, param);
    l[index] = obj;
  }
  public static void AlterBack<T, T1>(this List<T> l, ObjectExtension.Action<T, T1> fun, T1 param)
  {
    l.Alter<T, T1>(l.Count - 1, fun, param);
  }
  public static void Alter<T>(this List<T> l, int index, ObjectExtension.Action<T> fun)
  {
    var obj = l[index];
    fun(ref obj);
    l[index] = obj;
  }
  public static void AlterBack<T>(this List<T> l, ObjectExtension.Action<T> fun)
  {
    l.Alter<T>(l.Count - 1, fun);
  }
  /// <summary>
  /// Sorts in place keeping the order of equal items (List.Sort does not).
  /// </summary>
  public static void SortEx<T>(this List<T> l, System.Comparison<T> comparison)
  {
    // OrderBy builds a sorted copy that then replaces the contents, so the same list object is
    // kept.
    var sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(l, x => x, Comparer<T>.Create(comparison)));
    l.Clear();
    l.AddRange(sorted);
  }
  public static System.Text.StringBuilder AppendLine(this System.Text.StringBuilder sb, string value, params string[] args)
  {
    // value is a format string filled with args before the line is appended.
    return sb.AppendLine (string.Format (value, args));
  }
}
