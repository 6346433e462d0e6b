/*
 * Achievement identifiers in stage, multiplayer and challenge groups, numbered implicitly from
 * zero.
 */
using UnityEngine;

namespace Consts
{
    public enum ACHIEVEMENT
    {
        STAGE1,
        STAGE10,
        STAGE50,
        STAGE100,
        STAGE200,
        STAGE300,
        STAGE400,
        STAGE500,
        STAGE600,

        /// <summary>
        /// The groups share one continuous numbering: MULTI1 follows STAGE600, so it is 9, and
        /// CHAL1 is 14.
        /// </summary>
        MULTI1,
        MULTI5,
        MULTI10,
        MULTI50,
        MULTI100,

        CHAL1,
        CHAL25,
        CHAL50,
        CHAL500,
        CHAL1000,
        CHAL5000
    }
}
