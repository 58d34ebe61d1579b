/*
 * Gives a rendered node widget click and hover handling. Set adds this component once, or reuses
 * it, links the widget to its node, records the widget in the node's UIWidgetList, and turns
 * drag-scrolling on inside a UIScrollView. Disable switches these parts off for reuse. Update
 * checks UICamera.hoveredObject each frame so that enter and leave events fire once per change.
 */
using UnityEngine;
using JALVIVO;
using JALVIVO.RenderNode;

public class NodeMouseEvent : UIWidgetContainer
{
	private Collider mCollider;
	
	public UIWidget mWidget;
	public NodeBase mNodeBase;
	public static NodeMouseEvent Set(UIWidget widget,NodeBase node)
	{
		NodeMouseEvent comTouch = widget.gameObject.GetComponent<NodeMouseEvent>();
		// The collider is added only the first time; later calls reuse it and just enable it.
		if (comTouch==null)
		{
			comTouch = widget.cachedGameObject.AddComponent<NodeMouseEvent>();
			NGUITools.AddWidgetCollider(widget.cachedGameObject);
			widget.autoResizeBoxCollider = true;			
		}
		comTouch.mWidget = widget;
		comTouch.mNodeBase = node;
		comTouch.enabled = true;
		comTouch.collider.enabled = true;
		node.UIWidgetList.Add(widget);
		
		// 寻找panel
		UIScrollView panel = widget.GetComponentInParent<UIScrollView>();
		
		if (panel != null)
		{
			UIDragScrollView dragPan = NGUITools.AddMissingComponent<UIDragScrollView>(widget.cachedGameObject);
			dragPan.scrollView = panel;
			dragPan.enabled = true;
		}
		else
		{ 
			UIDragScrollView dragPan = widget.cachedGameObject.GetComponent<UIDragScrollView>();
			if (dragPan != null)
				dragPan.enabled = false;
		}  
		
		return comTouch;
	}
	
	public static void Disable(UIWidget widget)
	{
		NodeMouseEvent comTouch = widget.cachedGameObject.GetComponent<NodeMouseEvent>();
		if (comTouch ==null)
			return;
		comTouch.enabled = false;
		comTouch.collider.enabled = false;
		
		UIDragScrollView dragPan = widget.cachedGameObject.GetComponent<UIDragScrollView>();
		if (dragPan != null)
			dragPan.enabled = false;
	}
	
	private bool mMouseEnter;
	
	void Update()
	{
		if (mNodeBase == null)
			return;
		if (UICamera.hoveredObject == gameObject)
		{
			if (!mMouseEnter)
			{
				mMouseEnter = true;
				mNodeBase.onMouseEnter();
			}
		}else
		{
			if (mMouseEnter)
			{
				mMouseEnter = false;
				mNodeBase.onMouseLeave();
			}
		}
	}
	
	void OnClick()
	{
		// Widgets from Pool sit directly under the NGUISymbolText, so this message reaches its
		// OnNodeClick.
		transform.parent.gameObject.SendMessage("OnNodeClick",mNodeBase);
	}
}
