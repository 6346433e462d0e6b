/*
 * In-game action codes from GA_PAUSE = 0 to GA_ENEMYDISCONNECT = 9.
 */
using UnityEngine;

public enum GameAction
{
    GA_PAUSE = 0,
    GA_ITEMUSE,
    GA_GAMECLEAR,
    GA_RETRY,
    GA_NEXT,
    GA_CONTINUE,
    GA_EXIT,
    GA_SCENECHANGE,
    GA_SELFDISCONNECT,
    GA_ENEMYDISCONNECT
}
