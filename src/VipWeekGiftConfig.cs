/// <summary>
/// Holds one weekly VIP gift entry: its level, texts, old and new price, a drop reward id, and a
/// list of shown items, each an id and count set through GiftShow.Init.
/// </summary>
public class VipWeekGiftConfig {
    public int vipLevel;
    public string name;
    public string des;
    public int oldPrice;
    public int nowPrice;
    public string dropRewardId;
    public System.Collections.Generic.List<GiftShow> giftShowList = new System.Collections.Generic.List<GiftShow>();

    public struct GiftShow {
        public string showItemId;
        public int showItemNum;

        public void Init(string showItemId, int showItemNum) {
            this.showItemId = showItemId;
            this.showItemNum = showItemNum;
        }
    }
}
