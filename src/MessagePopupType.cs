using UnityEngine;

/// <summary>
/// MP_TYPE_OK is 0, so an unset popup type shows only an OK button.
/// </summary>
public enum MessagePopupType
{
	/// <summary>
	/// 'OK' 모드 
	/// </summary>
	MP_TYPE_OK = 0,

	/// <summary>
	/// 'YES' , 'NO' 모드 
	/// </summary>
	MP_TYPE_YESNO
}
