/*
 * Incoming message type codes, numbered from APPNAME = 0 in declaration order.
 */
using UnityEngine;

namespace Consts
{
	public enum RECVTYPE
	{
		APPNAME = 0,
		APPVERSION,

		LANGUAGE,
		NATION,

		INAPPLIST,

		LOGIN,
		LOGOUT,

		ADS_READY,
		ADS_REWARD,

		INAPP_PURCHASE,
		SAVEDGAME_LOAD,

		REWARD,

        /// <summary>
        /// Match codes start at GAME_MATCHROOMCREATE = 12, so GAME_MAPINDEX is 14 here but 27 in
        /// SENDTYPE; converting between the two enums by number mismatches them.
        /// </summary>
        GAME_MATCHROOMCREATE,
        GAME_MATCHREADY,
        GAME_MAPINDEX,
        GAME_MATCHSTART,
        GAME_CROSSDATA,
        GAME_REMATCH,
        GAME_SELFDISCONNECT,
        GAME_ENEMYDISCONNECT,

        IOS_SOUND
	}
}
