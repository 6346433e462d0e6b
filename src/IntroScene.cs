/*
 * Entry point of the intro scene: initializes the main manager, clears the UI, shows IntroView,
 * then loads localized text.
 */
using UnityEngine;
using DG.Tweening;

public class IntroScene : MonoBehaviour
{
    public static string GetScenePath()
    {
        return "Scene/Intro";
    }

    void Start()
    {
        MonoSingleton<MainManager>.Instance.Init();
        MonoSingleton<UIManager>.Instance.Cleanse();
        MonoSingleton<UIManager>.Instance.Show<IntroView>();

        LocalizationText.InitText();
    }

    void Update()
    {

    }
}
