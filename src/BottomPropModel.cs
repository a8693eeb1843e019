// Token: 0x02000114 RID: 276
public class BottomPropModel
{
    // Token: 0x0400051C RID: 1308
    public int id;

    // Token: 0x0400051D RID: 1309
    public string name;

    // Token: 0x0400051E RID: 1310
    public double time_hour;

    // Token: 0x0400051F RID: 1311
    public int type;

    // Token: 0x04000520 RID: 1312
    public int price;

    // Token: 0x04000521 RID: 1313
    public int ad_time;
}
