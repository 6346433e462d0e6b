/*
 * Configuration keys, numbered implicitly from zero in declaration order, so inserting a member
 * shifts every later value.
 */
using UnityEngine;

public enum ConfigSlot
{
    APP_ID,
    MGC_APPID,
    APP_KEY,

    /// <summary>
    /// C# names are case-sensitive, so app_key (3) is a separate member from APP_KEY (2).
    /// </summary>
    app_key,

    APP_SECRET,
    APP_MEDIA,

    SPLASH_ID,
    INTERSTITIAL_ID,

    NEW_INTERSTITIAL_ID,

    FULL_SCREEN_ID,
    REWARD_VIDEO_ID,
    BANNER_ID,
    NATIVE_ID,
    ANALYSIS,
    BLUEPR,
    SERVICE_ID,
    RUAN_ZHU_NO,
    COMPANY_NAME,
    PACKAGE_NAME,
    SPLASH_TITLE,
    SPLASH_ORIENTATION,
    GAME_ORIENTATION,
    IS_APP,
    IS_CN,

    REQUIRE_THREE_MINUTES,
    RIGHT_AGE,
    HUAWEI_ONLY
}
