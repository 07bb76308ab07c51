/// <summary>
/// Holds one shop item: its ItemType, its item index (-1 by default), its in-app purchase id, and
/// whether it has been bought.
/// </summary>
public class Goods
{
    public ItemType type;
    public int itemIdx = -1;
    public string iapId = string.Empty;
    public bool isBuy;

    public Goods(ItemType type, int itemIdx, string iapId, bool isBuy)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.iapId = iapId;
        this.isBuy = isBuy;
    }
}
