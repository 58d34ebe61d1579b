/*
 * At Start, gives every renderer under this object, inactive ones included, a relative
 * UIRenderQueue tied to the nearest parent UIPanel.
 */
using System.Collections.Generic;
using UnityEngine;

// 提供NGUI内特效的渲染队列优化管理，请在特效的顶层挂载之
public class UIQueueAuto : MonoBehaviour
{
	// 在Start时修改一次depth，后续只监测特效上的renderQueue是否变化

	private static List<Renderer> TempRenders = new List<Renderer>();
	void Start() {
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null) {
			return;
		}
		// Starts at 0, so negative depths give 0; a panel starting at 3000 with top widget depth
		// 12 ends up rendering these effects at 3012.
		int MaxDepth = 0;
		for (int i = 0; i < panel.widgets.Count; i++) {
			MaxDepth = Mathf.Max(MaxDepth, panel.widgets[i].depth);
		}

		//子物体上的renderer会绑定当前的材质球mSrcMats
		TempRenders.Clear();
		GetComponentsInChildren<Renderer>(true, TempRenders);
		UIRenderQueue queue = null;
		for (int i = 0; i < TempRenders.Count; i++) {
			queue = UIRenderQueue.Get(TempRenders[i].gameObject);
			queue.panel = panel;
			queue.type = UIRenderQueue.Type.Relatively;
			queue.renderQueue = MaxDepth;
		}
	}
}
