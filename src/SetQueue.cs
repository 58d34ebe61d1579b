/*
 * At Start, pushes the Queue value into the renderers of this object and every descendant, in edit
 * mode as well as in play.
 */
using UnityEngine;
using System.Collections;

// 给下面的Queue设置渲染队列, 用到了所谓的共享材质。
// 这里需要解释一下，普通的SpriteRender或者MeshRender组件它都会拥有一个material属性，但是这个属性会导致它使用一个新材质，导致Dynamic Batch失效
// sharedMaterial则是共享队列中的材质，不会再创建，这样会添加batch的可能性
[ExecuteInEditMode]
public class SetQueue : MonoBehaviour
{
	[HideInInspector][SerializeField] public int Queue = 1000;
	[HideInInspector][SerializeField] public int mLastQueue = -1;
	
	// Use this for initialization
	void Start ()
	{
		mLastQueue = Queue;
		Set( gameObject, Queue );
	}

	private void Set( GameObject go, int queue )
	{
		Renderer r = go.GetComponent<Renderer>();
		// A node is skipped when it has no Renderer, carries a MaterialQueue, or queue is -1, but
		// its children are still visited below.
		if( r != null && go.GetComponent<MaterialQueue>() == null && queue != -1 )
		{
			var sharedMaterials = r.sharedMaterials;
			r.sharedMaterials = AutoMaterial.GetMaterialsQueue( sharedMaterials, queue );
		}
		else
		{
		}
		
		for( int i = 0; i < go.transform.childCount; i++ )
		{
			Set( go.transform.GetChild( i ).gameObject, queue );
		}
	}
}
