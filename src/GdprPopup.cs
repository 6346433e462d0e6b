/*
 * Shows a two-page consent popup. Agreeing records consent through GdprManager and hides the
 * popup, and disagreeing records the refusal and quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GdprPopup : ViewBase
{
  [SerializeField]
  GameObject _firstPage;

  [SerializeField]
  GameObject _secondPage;


  public static string GetViewName()
  {
    return "GdprPopup";
  }

  /// <summary>
  /// Each time the popup is shown it goes back to the first page.
  /// </summary>
  void OnEnable()
  {
    _firstPage.SetActive(true);
    _secondPage.SetActive(false);
  }



  public void setAgree()
  {
    GdprManager.Instance.setAgree();
    UIManager.Instance.Hide(GetViewName());
  }

  public void setDisagree()
  {
    GdprManager.Instance.setDisAgree();
    Application.Quit();
  }

  public void viewDetail()
  {
    GdprManager.Instance.goDetailView();
  }

  public void viewSeconePage()
  {
    _firstPage.SetActive(false);
    _secondPage.SetActive(true);
  }
  
  public override void BackKeyAction()
  {
    base.BackKeyAction();
    UIManager.Instance.Hide(GetViewName());
  }
}
