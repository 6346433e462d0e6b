/*
 * Gates entry on two agreement toggles: each tap flips a flag and its check image, then restarts a
 * polling coroutine. When the coroutine finds both flags set, it records the agreement and loads
 * one of three scenes, chosen by GDPR state, first launch and MoreManager's readiness. Escape
 * quits the app only while agreement is incomplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AgreeScene : MonoBehaviour
{
    #region Variables
    private bool _agreeUse;
    private bool _agreeInfo;

    [SerializeField]
    private Image _imgAgreeUse;
    [SerializeField]
    private Image _imgAgreeInfo;
    #endregion

    #region UiEvents

    public void agreeUse()
    {
        _agreeUse = !_agreeUse;
        _imgAgreeUse.enabled = _agreeUse;
        
        // StopCoroutine with a name stops only coroutines started by name, so both calls use the
        // string form. Restarting also resets the one-second wait.
        StopCoroutine("checkAgree");
        StartCoroutine("checkAgree");
    }

    public void agreeInfo()
    {
        _agreeInfo = !_agreeInfo;
        _imgAgreeInfo.enabled = _agreeInfo;
            
        StopCoroutine("checkAgree");
        StartCoroutine("checkAgree");
    }
    #endregion

    #region InternalMethod
    IEnumerator checkAgree()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            
            // The flags are read after the wait, so un-ticking within that second cancels the
            // move; otherwise the loop keeps polling each second.
            if (_agreeUse && _agreeInfo)
            {
                MainManager.Instance.SetAgreeKr(true);
                if (GdprManager.Instance.isGdprIpChecking || GdprManager.Instance.isGdprPopOn)
                {
                    SceneLoader.Instance.SceneLoad("GameScene/GdprManager/GdprScene", 0, GameMode.GM_STAGE, false, null);
                }
                else
                {
                    bool isFirstTime = MainManager.Instance.isFirstTime;
                    bool moreViewOk = MoreManager.Instance.isMoreViewOk();
                    if (isFirstTime || !moreViewOk)
                    {
                        SceneLoader.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, false, null);
                    }
                    else
                    {
                        SceneLoader.Instance.SceneLoad("GameScene/MoreManager/MoreScene", 0, GameMode.GM_STAGE, false, null);
                    }
                }
                yield break;
            }
        }
    }
    #endregion


    // Update is called once per frame
    void Update()
    {
        if (!_agreeUse || !_agreeInfo)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
