/// <summary>
/// One chore of a part of the day, set in the inspector: its type, the items its card needs, the
/// spirituality it gives when done and the health it costs when not.
/// </summary>
[System.Serializable]
public class Work_Convent
{
    public Works_Convent_Type Works_Convent;
    public int HealthPoints;
    public int SpiritualityPoints;
    public ItemsNeed[] Order;
}
