/// <summary>
/// Describes one offer through auto-properties: a product id, integer reward amounts, price,
/// prime_price and discount held as strings, and an integer order_id, with no logic of its own.
/// </summary>
public class DailyOffer
{
    public string product_id { get; set; }

    public int rate_value { get; set; }

    public int diamond { get; set; }

    public int instant_cash { get; set; }

    public int income_boost { get; set; }

    public int sunglasses { get; set; }

    public int twt_bird { get; set; }

    public string price { get; set; }

    public string prime_price { get; set; }

    public string discount { get; set; }

    public int reward_diamonds { get; set; }

    public int reward_cash { get; set; }

    public int order_id { get; set; }
}
