/// <summary>
/// Pairs a prop id with a count and holds nothing else.
/// </summary>
public class BottomPropSaveModel
{
    public int id;

    public int number;
}
