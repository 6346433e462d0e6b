/*
 * Game phases in declaration order, from GP_INIT = 0 to GP_GAMEEND = 3.
 */
using UnityEngine;

public enum GamePhase
{
	GP_INIT = 0,
	GP_START,
	GP_PLAYING,
	GP_GAMEEND
}
