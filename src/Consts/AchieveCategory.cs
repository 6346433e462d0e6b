namespace Consts
{
    /// <summary>
    /// The group MainManager.CheckAchievement checks.
    /// </summary>
    public static class AchieveCategory
    {
        public const int AC_PLAY_GAME = 0;
        public const int AC_CROSS_COMPETITIVE = 1;
        public const int AC_RUNNING_30S = 2;
    }
}
