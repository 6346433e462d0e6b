/*
 * Runs the consent scene. While the country lookup is still checking, it shows a spinning loading
 * panel and polls GdprManager each frame to decide between keeping the consent UI and loading the
 * next scene. Agreeing picks the same next scene, disagreeing or pressing Escape quits, and the
 * detail button goes to GdprManager's detail view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GdprScene : MonoBehaviour
{
  [SerializeField]
  GameObject _closeBtn;

  [SerializeField]
  GameObject _loadingPanel;

  [SerializeField]
  GameObject _loadingIndicator;

  void OnEnable()
  {
    // The loading panel and polling start only when there is no country code and the IP check is
    // still running.
    if (GdprManager.Instance.isNoCountryCode && GdprManager.Instance.isGdprIpChecking)
    {
      _loadingPanel.SetActive(true);
      StartCoroutine(checkLoadingIndicator());
    }
  }

  void Update()
  {
    // The Escape or back key counts as disagreeing, so it quits.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      setDisagree();
    }
  }

  /// <summary>
  /// Polls once per frame without end. While the check runs, the indicator's z angle drops by 180
  /// degrees per second. When the check is done, it hides the panel if the consent popup is on, and
  /// otherwise loads the next scene.
  /// </summary>
  IEnumerator checkLoadingIndicator()
  {
    while (true)
    {
      if (GdprManager.Instance.isNoCountryCode)
      {
        if (GdprManager.Instance.isGdprIpChecking)
        {
          Vector3 curRot = _loadingIndicator.transform.eulerAngles;
          curRot.z -= 180 * Time.deltaTime;
          _loadingIndicator.transform.eulerAngles = curRot;
        }
        else
        {
          if (GdprManager.Instance.isGdprPopOn)
          {
            _loadingPanel.SetActive(false);
          }
          else
          {
            bool isFirstTime = MainManager.Instance.isFirstTime;
            bool moreViewOk = MoreManager.Instance.isMoreViewOk();

            if (isFirstTime || !moreViewOk)
            {
              // First-time players, or those whose more-view check fails, go to the main scene.
              // Everyone else goes to MoreScene, the same choice setAgree makes.
              MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE);
            }
            else
            {
              MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/MoreManager/MoreScene", 0, GameMode.GM_STAGE);
            }
          }
        }
      }
      yield return new WaitForEndOfFrame();
    }
  }

  public void setAgree()
  {
    GdprManager.Instance.setAgree();

    bool isFirstTime = MainManager.Instance.isFirstTime;
    bool moreViewOk = MoreManager.Instance.isMoreViewOk();

    if (isFirstTime || !moreViewOk)
    {
      MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE);
    }
    else
    {
      MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/MoreManager/MoreScene", 0, GameMode.GM_STAGE);
    }
  }

  public void setDisagree()
  {
    Application.Quit();
  }

  public void viewDetail()
  {
    GdprManager.Instance.goDetailView();
  }
}
