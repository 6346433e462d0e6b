/*
 * Mirrors this component's enabled state onto NoTimeButton, showing it on enable and hiding it on
 * disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnNoTime : MonoBehaviour {

    /// <summary>
    /// Must be assigned before the component is enabled, since both callbacks use it.
    /// </summary>
    public GameObject NoTimeButton;

    private void OnEnable()
    {
        NoTimeButton.SetActive(true);
    }
    private void OnDisable()
    {
        NoTimeButton.SetActive(false);
    }
}
