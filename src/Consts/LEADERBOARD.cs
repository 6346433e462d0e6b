/*
 * Leaderboard identifiers: STAR = 0, then MULTI = 1 and CHALLENGE = 2.
 */
using UnityEngine;

namespace Consts
{
    public enum LEADERBOARD
	{
		STAR = 0,
        MULTI,
        CHALLENGE
    }
}
