/// <summary>
/// Plain holder for money, spirit and trash values.
/// </summary>
public class LoadResources
{
    public int money;
    public float spirit;
    public float trash;
}
