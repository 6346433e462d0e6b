/*
 * Game modes; GM_STAGE is 0, so an unset GameMode value means stage mode.
 */
using UnityEngine;

public enum GameMode
{
	GM_STAGE = 0,
    GM_CHALLENGE,
    GM_MULTI
}
