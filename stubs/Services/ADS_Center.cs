// Stand-in for the publisher's ad centre (ADS_Center): holds the shield flag the game sets after a video.
public class ADS_Center
{
    public static ADS_Center Instance { get; } = new ADS_Center();

    public bool isWudi;
}
