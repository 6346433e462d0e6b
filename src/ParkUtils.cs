using DG.Tweening;
using UnityEngine;

/// <summary>
/// Small helpers the views share: the button press effect and sound, number parsing and UI rects in
/// screen space.
/// </summary>
public static class ParkUtils
{
    // A short press: the button shrinks a little and springs back, also while the game is paused.
    public static void PlayClickAction(Transform target)
    {
        Vector3 scale = target.localScale;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOScale(scale * 0.9f, 0.05f));
        sequence.Append(target.DOScale(scale, 0.05f));
        sequence.SetUpdate(true);
    }

    public static void PlayClickSound(string path)
    {
        MonoSingleton<AudioManager>.Instance.PlaySFX(path);
    }

    // A text that is not a number gives 0.
    public static int ToInt(string value)
    {
        int result;
        int.TryParse(value, out result);
        return result;
    }

    /// <summary>
    /// The rect in screen space. UI world x/y are screen positions (the canvas sits at the screen
    /// centre with scale 1), so it is the world centre less half the world size.
    /// </summary>
    public static Rect RectTransformToScreenSpace(RectTransform rectTransform)
    {
        Vector2 size = new Vector2(rectTransform.rect.size.x * rectTransform.lossyScale.x, rectTransform.rect.size.y * rectTransform.lossyScale.y);
        return new Rect((Vector2)rectTransform.position - (size * 0.5f), size);
    }
}
