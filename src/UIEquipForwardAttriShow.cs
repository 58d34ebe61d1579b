/*
 * Renders one row of the forward attribute list: name, current value and boost ratio. The ratio
 * comes from the forward config at the row's type and level. attriUp is multiplied by 100 and
 * shown as a percentage, so 0.1 shows +10%. The ratio is blank when that config is missing.
 * ForwardAttri is the row data that UIEquipForward builds.
 */
using UnityEngine;

public class UIEquipForwardAttriShow : MonoBehaviour
{
    public UILabel attriName;
    public UILabel attriNum;
    public UILabel attriUpRatio;
    public void Init(ForwardAttri attri)
    {
        this.attriName.text = attri.tip.uitext+":";
        this.attriNum.text = "+"+attri.tip.uiValue;
        EquipForwardConfig equipForwardConfig = UIEquipForwardConfigLoad.GetByForwardState(attri.forwardType, attri.forwardLevel);
        string showString = equipForwardConfig != null ? "+" + equipForwardConfig.attriUp * 100 + "%" : string.Empty;
        this.attriUpRatio.text =showString;
    }



}


public class ForwardAttri
{
    public AttributeTip.Tip tip;
    public int forwardType;
    public int forwardLevel;

    public ForwardAttri(AttributeTip.Tip tip, int forwardType, int forwardLevel)
    {
        this.tip = tip;
        this.forwardType = forwardType;
        this.forwardLevel = forwardLevel;
    }
}
