/// <summary>
/// Plain field holder for a purchasable product, with its price kept as text.
/// </summary>
public class BasePurchaseItem
{
    public string price;

    public string product_id;

    public string product_type;

    public int reward_diamonds;

    public string title;
}
