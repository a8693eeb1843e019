// Token: 0x020004DA RID: 1242
public class PurchaseItem : BasePurchaseItem
{
    // Token: 0x0400167F RID: 5759
    public int time;

    // Token: 0x04001680 RID: 5760
    public int reward_money;

    // Token: 0x04001681 RID: 5761
    public string product_key;
}
