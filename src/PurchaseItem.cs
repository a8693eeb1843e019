/// <summary>
/// Extends BasePurchaseItem with a time value, a money reward and a product key.
/// </summary>
public class PurchaseItem : BasePurchaseItem
{
    public int time;

    public int reward_money;

    public string product_key;
}
