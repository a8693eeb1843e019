using System;

// Token: 0x020004D9 RID: 1241
[Serializable]
public class LimitOfferPurchaseItem : PurchaseItem
{
    // Token: 0x0400167D RID: 5757
    public string prime_price;

    // Token: 0x0400167E RID: 5758
    public string discount;
}
