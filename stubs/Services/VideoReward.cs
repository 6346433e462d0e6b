// Stand-in for the publisher's per-car video-reward module (VideoReward): keeps each car's video count.
using System.Collections.Generic;

public class VideoReward
{
    public static VideoReward Instance { get; } = new VideoReward();

    private readonly Dictionary<int, int> _times = new Dictionary<int, int>();

    public void SetInfo(int car, int times)
    {
        _times[car] = times;
    }

    public void SetTime(int car, int times)
    {
        _times[car] = times;
    }
}
