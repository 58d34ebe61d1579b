/*
 * QTE state that lets the role switch only to "死亡".
 */
using UnityEngine;

public class QteController : Controller
{
	public const string ST_NAME = "QTE";
	public QteController()
	{
		
	}

	public override bool OnChangeController(string ctrlname,object[] para)
	{
		return "死亡" == ctrlname;
	}
}
