/*
 * An OptScrollView whose children come from the first NGUISymbolText beneath it; Start looks it up
 * before base Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using JALVIVO;
using JALVIVO.RenderNode;

[ExecuteInEditMode]
public class OptScrollItem : OptScrollView
{

	private NGUISymbolText root; 


	protected override void Start()
	{
		root = GetComponentInChildren<NGUISymbolText>();
		base.Start();
	}

	protected override List<UIWidget> GetChildList()
	{
		return root.GetChildList();
	}



}
