// Token: 0x02000115 RID: 277
public class BottomPropSaveModel
{
    // Token: 0x04000522 RID: 1314
    public int id;

    // Token: 0x04000523 RID: 1315
    public int number;
}
