// Token: 0x02000041 RID: 65
public class DailyOffer
{
    // Token: 0x17000029 RID: 41
    // (get) Token: 0x06000FFC RID: 4092 RVA: 0x0006B131 File Offset: 0x00069331
    // (set) Token: 0x06000FFD RID: 4093 RVA: 0x0006B139 File Offset: 0x00069339
    public string product_id { get; set; }

    // Token: 0x1700002A RID: 42
    // (get) Token: 0x06000FFE RID: 4094 RVA: 0x0006B142 File Offset: 0x00069342
    // (set) Token: 0x06000FFF RID: 4095 RVA: 0x0006B14A File Offset: 0x0006934A
    public int rate_value { get; set; }

    // Token: 0x1700002B RID: 43
    // (get) Token: 0x06001000 RID: 4096 RVA: 0x0006B153 File Offset: 0x00069353
    // (set) Token: 0x06001001 RID: 4097 RVA: 0x0006B15B File Offset: 0x0006935B
    public int diamond { get; set; }

    // Token: 0x1700002C RID: 44
    // (get) Token: 0x06001002 RID: 4098 RVA: 0x0006B164 File Offset: 0x00069364
    // (set) Token: 0x06001003 RID: 4099 RVA: 0x0006B16C File Offset: 0x0006936C
    public int instant_cash { get; set; }

    // Token: 0x1700002D RID: 45
    // (get) Token: 0x06001004 RID: 4100 RVA: 0x0006B175 File Offset: 0x00069375
    // (set) Token: 0x06001005 RID: 4101 RVA: 0x0006B17D File Offset: 0x0006937D
    public int income_boost { get; set; }

    // Token: 0x1700002E RID: 46
    // (get) Token: 0x06001006 RID: 4102 RVA: 0x0006B186 File Offset: 0x00069386
    // (set) Token: 0x06001007 RID: 4103 RVA: 0x0006B18E File Offset: 0x0006938E
    public int sunglasses { get; set; }

    // Token: 0x1700002F RID: 47
    // (get) Token: 0x06001008 RID: 4104 RVA: 0x0006B197 File Offset: 0x00069397
    // (set) Token: 0x06001009 RID: 4105 RVA: 0x0006B19F File Offset: 0x0006939F
    public int twt_bird { get; set; }

    // Token: 0x17000030 RID: 48
    // (get) Token: 0x0600100A RID: 4106 RVA: 0x0006B1A8 File Offset: 0x000693A8
    // (set) Token: 0x0600100B RID: 4107 RVA: 0x0006B1B0 File Offset: 0x000693B0
    public string price { get; set; }

    // Token: 0x17000031 RID: 49
    // (get) Token: 0x0600100C RID: 4108 RVA: 0x0006B1B9 File Offset: 0x000693B9
    // (set) Token: 0x0600100D RID: 4109 RVA: 0x0006B1C1 File Offset: 0x000693C1
    public string prime_price { get; set; }

    // Token: 0x17000032 RID: 50
    // (get) Token: 0x0600100E RID: 4110 RVA: 0x0006B1CA File Offset: 0x000693CA
    // (set) Token: 0x0600100F RID: 4111 RVA: 0x0006B1D2 File Offset: 0x000693D2
    public string discount { get; set; }

    // Token: 0x17000033 RID: 51
    // (get) Token: 0x06001010 RID: 4112 RVA: 0x0006B1DB File Offset: 0x000693DB
    // (set) Token: 0x06001011 RID: 4113 RVA: 0x0006B1E3 File Offset: 0x000693E3
    public int reward_diamonds { get; set; }

    // Token: 0x17000034 RID: 52
    // (get) Token: 0x06001012 RID: 4114 RVA: 0x0006B1EC File Offset: 0x000693EC
    // (set) Token: 0x06001013 RID: 4115 RVA: 0x0006B1F4 File Offset: 0x000693F4
    public int reward_cash { get; set; }

    // Token: 0x17000035 RID: 53
    // (get) Token: 0x06001014 RID: 4116 RVA: 0x0006B1FD File Offset: 0x000693FD
    // (set) Token: 0x06001015 RID: 4117 RVA: 0x0006B205 File Offset: 0x00069405
    public int order_id { get; set; }
}
