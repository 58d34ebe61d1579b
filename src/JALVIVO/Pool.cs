/*
 * Keeps a static pool of NGUI widgets for each widget type, used by the render nodes of
 * NGUISymbolText. Free only queues a widget and marks the pool dirty. LateUpdate, which
 * NGUISymbolText calls once per frame, then deactivates and unparents queued widgets, drops
 * destroyed ones and destroys any beyond 200. Get takes the most recently queued widget and moves
 * it under the given text widget, or creates a new GameObject when the pool is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using JALVIVO.RenderNode;

namespace JALVIVO
{
	public class Pool<T> where T:UIWidget
	{
		private static List<T> AllList = new List<T>();
		
		private static int Num = 0;
		private static int MaxNum = 200;
		
		private static bool isNeed = false;
		
		public static void ReleaseAll()
		{
			foreach(T t in AllList)
			{
				if (t!=null)
				{
					NGUITools.Destroy(t.gameObject);
				}	
			}
					AllList.Clear();
		}

		public static T Get (NGUISymbolText parent)
		{
			T t = null;
			
			for(int i=AllList.Count-1;i>=0;--i)
			{
							
			    t = AllList[i];
				AllList.RemoveAt(i);
				
				// Destroyed widgets compare equal to null through Unity's equality operator and
				// are skipped.
				if (t == null)
					continue;
				
				AddChild(parent, t.cachedGameObject);
				
				return t;
			}
			
			
			GameObject go = new GameObject();
			
			
			AddChild(parent, go);	
			
			++Num;
			
			t = go.AddComponent<T>();
		
			return t;
		}
		
		public static void LateUpdate()
		{
			if(isNeed)
			{
				for(int i=AllList.Count-1;i>=0;--i)
				{
					T t = AllList[i];
					if (t==null)
					{
						AllList.RemoveAt(i);
					}else 
					{
						t.gameObject.SetActive(false);
						t.transform.parent = null;
					}
				}
				
				GameObject go = null;
				while(AllList.Count > MaxNum)
				{	
					
					go = AllList[AllList.Count-1].gameObject;
					
					AllList.RemoveAt(AllList.Count-1);
				
					AssetsUnLoadLite.Destroy(go);
				}
			
				isNeed = false;
			}
		}
		
	
		
		
		public static void Free(T t)
		{
			isNeed = true;

			AllList.Add(t);
		}
		
		/// <summary>
		/// The layer is copied only when the parent changes; the local transform is always reset
		/// and the object activated.
		/// </summary>
		private static void AddChild(NGUISymbolText parent,GameObject go)
		{
			if (go!=null && parent!=null)
			{					
				Transform t = go.transform;
				if (t.parent!= parent.cachedTransform)
				{
					t.parent = parent.cachedTransform;
					go.layer =  parent.cachedGameObject.layer;					
				}
				t.localPosition = Vector3.zero;
				
				t.localRotation = Quaternion.identity; 
				t.localScale = Vector3.one; 
				
				if(!go.activeSelf)
				{
					go.SetActive(true);
				}
			}
		}			
	}
}
