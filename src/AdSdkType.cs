/*
 * Advertising SDK choices; NONE is zero, so an unset AdSdkType value selects none.
 */
using UnityEngine;

public enum AdSdkType
{
    NONE = 0,
    OPPO = 1,
    VIVO = 2,
    MI = 3,
    HUAWEI = 4,
    PANGOLIN = 5,
    MOMOYU = 6,
    ERSANSAN = 7,
    MGC = 8,
}
