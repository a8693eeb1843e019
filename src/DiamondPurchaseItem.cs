/// <summary>
/// A store product of the shop or a VIP plan, with the subtitle and the "hot" mark the shop shows.
/// </summary>
public class DiamondPurchaseItem : BasePurchaseItem
{
    public string extra;

    /// <summary>
    /// 1 shows the hot mark.
    /// </summary>
    public int hot;
}
