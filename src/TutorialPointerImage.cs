using UnityEngine;

/// <summary>
/// The tutorial's pointing hand on GameView. It points at a control from the given direction and
/// bobs toward it; it keeps moving while the game is paused.
/// </summary>
public class TutorialPointerImage : MonoBehaviour
{
    private Vector3 _targetPosition;
    private Vector3 _direction;

    // Bobs per second and how far, as a share of the direction's length.
    private float _bobSpeed = 2f;
    private float _bobRange = 0.5f;

    void Update()
    {
        float bob = (1f + Mathf.Sin(Time.unscaledTime * _bobSpeed * 2f * Mathf.PI)) * 0.5f * _bobRange;
        transform.position = _targetPosition + _direction * (1f + bob);
    }

    /// <summary>
    /// Shows the pointer at a screen position, set back along direction; flip mirrors it for the
    /// right-handed layout.
    /// </summary>
    public void SetTarget(Vector3 position, Vector3 direction, bool flip = false)
    {
        _targetPosition = position;
        _direction = direction;
        gameObject.SetActive(true);
        transform.position = _targetPosition + _direction;
        transform.localScale = new Vector3(flip ? -1f : 1f, 1f, 1f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
