namespace Consts
{
    /// <summary>
    /// LC_SUCCESS_GAME, LC_MULTI and LC_ALL are the groups MainManager.CheckLeaderboard sends (the
    /// challenge group is 2); LC_ADD_SCORE and LC_CHALLENGE_SCORE are UserInfo.score indexes for
    /// MainManager.SetAddScore.
    /// </summary>
    public static class LeaderboardCategory
    {
        public const int LC_SUCCESS_GAME = 0;
        public const int LC_MULTI = 1;
        public const int LC_ALL = -1;

        public const int LC_ADD_SCORE = 0;
        public const int LC_CHALLENGE_SCORE = 1;
    }
}
