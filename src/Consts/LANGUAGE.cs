/*
 * Language codes numbered from KO = 0 in declaration order, so HI is 15.
 */
using UnityEngine;

namespace Consts
{
	public enum LANGUAGE
	{
		KO = 0,
		EN,
		JA,
		ZH_CH,
		ZH_TW,
		DE,
		IT,
		ES,
		FR,
        IN,
        PT,
        VI,
        TR,
        TH,
        RU,
        HI
    }
}
