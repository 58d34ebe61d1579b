/*
 * Keeps a giant role idle; only a switch to "攻击" is accepted, and Update does nothing.
 */
using UnityEngine;

//巨人状态
public class GiantController : Controller
{
	public const string ST_NAME = "巨人";
	public GiantController()
	{
		
	}

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return ctrlname == "攻击";
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        baseController.AniPlayDaijiLoop(false);
    }

	public override void Update()
	{

	}
	
}
