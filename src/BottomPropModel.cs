/// <summary>
/// Plain record for one prop, with a duration in hours that allows fractions.
/// </summary>
public class BottomPropModel
{
    public int id;

    public string name;

    public double time_hour;

    public int type;

    public int price;

    public int ad_time;
}
