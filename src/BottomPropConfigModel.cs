// Token: 0x02000113 RID: 275
public class BottomPropConfigModel
{
    // Token: 0x04000516 RID: 1302
    public int skip = 900;

    // Token: 0x04000517 RID: 1303
    public int skip_limit = 10;

    // Token: 0x04000518 RID: 1304
    public int cost = 72;

    // Token: 0x04000519 RID: 1305
    public int cost_limit = 3;

    // Token: 0x0400051A RID: 1306
    public int pure_skip = 300;

    // Token: 0x0400051B RID: 1307
    public int pure_cost = 900;
}
