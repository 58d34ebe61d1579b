/*
 * Fills the two-sided battle header: each serialized BattleInfo copies a GWGuidData's name, total
 * score, stronghold count and score per minute into its labels, one for the own guild and one for
 * the enemy.
 */
using UnityEngine;

public class GWBattleHead : MonoBehaviour {
    [SerializeField]private BattleInfo self;
    [SerializeField]private BattleInfo enemy;
    [System.Serializable]
    class BattleInfo{
        public UILabel name;
        public UILabel totalscore;
        public UILabel totalLocal;
        public UILabel scoreMin;
        public void UpdateData(GW.GWGuidData data){
            name.text = data.Name;
            totalscore.text = data.Score.ToString();
            totalLocal.text = data.localNum.ToString();
            scoreMin.text = data.scoreSpeed.ToString();
        }
    }
    /// <summary>
    /// Both data.self and data.enemy must be non-null, since each side reads its fields without
    /// checks.
    /// </summary>
    public void UpdateData(GW.GWBattleData data){
        self.UpdateData(data.self);
        enemy.UpdateData(data.enemy);
    }
}
