/*
 * Banner placement choices, bottom or top, with NONE as the zero default.
 */
using UnityEngine;

public enum BannerType
{
    NONE = 0,
    ShowBannerBottom = 1,
    ShowBannerTop = 2
}
