/*
 * Outgoing request codes numbered from UUID = 0, so APPNAME is 1 here while RECVTYPE.APPNAME is 0;
 * members shared with RECVTYPE match by name only.
 */
using UnityEngine;

namespace Consts
{
	public enum SENDTYPE
	{
		UUID = 0,
		APPNAME,
		APPVERSION,

		LOGIN,
		LOGOUT,

		INAPP_PURCHASE,

		REWARD,

		LEADERBOARD_VIEW,
		ACHIEVEMENTS_VIEW,

		LEADERBOARD_RECODE,
		ACHIEVEMENTS_RECODE,

		SAVEDGAME_SAVE,

		SHOWMIDAD,
		HIDEMIDAD,
		SHOWAD,
		HIDEAD,
        FULLAD,
        REWARDAD,

        FACEBOOK_LINK,
        YOUTUBE_LINK,
        SHARE_LINK,

        TOAST,
        TOAST_QUICK,

        REVIEW,
        MOREGAMES,
        HELP,

        /// <summary>
        /// Game codes run from GAME_MULTIGAME = 26 to GAME_START_REMATCH = 31; adding members at
        /// the end keeps earlier values stable.
        /// </summary>
        GAME_MULTIGAME,
        GAME_MAPINDEX,
        GAME_CROSSDATA,
        GAME_REMATCH,
        GAME_EXIT,
        GAME_START_REMATCH
	}
}
