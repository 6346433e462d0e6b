using UnityEngine;

/// <summary>
/// Sets up the UI texts for the player's language; the intro scene calls it once.
/// </summary>
public static class LocalizationText
{
    public static void InitText()
    {
        MonoSingleton<TextManager>.Instance.ReadTextData(MonoSingleton<MainManager>.Instance.language);
    }
}
