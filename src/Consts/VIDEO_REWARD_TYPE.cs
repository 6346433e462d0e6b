namespace Consts
{
    /// <summary>
    /// Video ad flags, the index MainManager.SetVideoAds takes.
    /// </summary>
    public static class VIDEO_REWARD_TYPE
    {
        public const int DAILY = 0;
    }
}
