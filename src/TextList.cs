/*
 * Text entry keys from ITEM_INFO = 0 to NEEDLOGIN = 15; the trailing comma after NEEDLOGIN adds no
 * member.
 */
using UnityEngine;

public enum TextList
{
    ITEM_INFO = 0,
    ITEM_INFO2,

    ITEM_COUNT,

    APP_EXIT,
    GAME_RESTART,
    GAME_END,

    REVIEW,

    REWARD_SUCCESS,
    REWARD_FAIL,
    REWARD_FAIL2,

    SOUND_LIC,

    MULTI_REMATCH,
    MULTI_LEFTROOM,
    MULTI_WAITINGOPP,
    MULTI_CONNECTLOST,

    NEEDLOGIN,
}
