// Stand-in for the publisher's cross-promotion module (MoreManager): no house-ad list can be had here.
public class MoreManager
{
    public static MoreManager Instance { get; } = new MoreManager();

    public bool isMoreViewOk()
    {
        return false;
    }
}
