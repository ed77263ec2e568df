/// <summary>
/// One level of the leveling table; number counts from 1.
/// </summary>
[System.Serializable]
public class GetLevelsResponce
{
    public int number;
    public int requiredXp;
    public int tier;
    public int squad1Size;
    public int squad2Size;
    public int squad3Size;
    public int squad4Size;
    public int squad5Size;
    public int uranium;
    public int scrap;
    public int diesel;
}
