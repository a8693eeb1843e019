/*
 * Adds a prime price and a discount, both as text, to PurchaseItem.
 */
using System;

[Serializable]
public class LimitOfferPurchaseItem : PurchaseItem
{
    public string prime_price;

    public string discount;
}
