using UnityEngine;

namespace Consts
{
    /// <summary>
    /// The device's settings: sound, control type (0 or 1) and the terms agreement.
    /// </summary>
    [System.Serializable]
    public class HardWareInfo
    {
        public bool sound_bgm = true;
        public bool sound_eff = true;
        public int controlType = 0;
        public bool isAgreeKr = false;
    }
}
