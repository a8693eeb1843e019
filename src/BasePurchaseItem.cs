// Token: 0x020004D2 RID: 1234
public class BasePurchaseItem
{
    // Token: 0x0400166A RID: 5738
    public string price;

    /// <summary>
    /// Store product identifier; price is a display string, not a number.
    /// </summary>
    public string product_id;

    public string product_type;

    public int reward_diamonds;

    // Token: 0x0400166F RID: 5743
    public string title;
}
