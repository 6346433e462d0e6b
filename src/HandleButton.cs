/*
 * Steering-wheel UI control. On pointer down it stores the touch offset from the wheel's center in
 * canvas units. Each drag adds the signed angle between the previous and new offsets to _RotZ,
 * clamped to ±540 degrees, which is one and a half turns each way. While the wheel is not held,
 * Update turns it back toward zero at _toZeroVelocity degrees per second, and GetAngle exposes the
 * current angle. Pointer down and drag ignore input while timeScale is 0, and pointer up always
 * releases the wheel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class HandleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Vector2 _point;
    private float _RotZ;
    private bool _isHandling;
    /// <summary>
    /// The default return speed is 100 degrees per second; SetToZeroVelocity replaces it.
    /// </summary>
    private float _toZeroVelocity = 100f;

    private void Update()
    {
        SetRotateToZero(Time.deltaTime * _toZeroVelocity);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        _isHandling = true;
        var canvasRect = MonoSingleton<UIManager>.Instance.uiRootTransform.GetComponent<RectTransform>().rect;

        // Moves the screen point to a center origin, then scales it to canvas units. On a
        // 1920-pixel-wide screen with a 1280-wide canvas, a touch 300 px right of center becomes
        // 200.
        var inputPos = (eventData.position + new Vector2(-Screen.width / 2f, -Screen.height / 2f));
        var canvasPos = new Vector2(transform.position.x, transform.position.y) + new Vector2(-1280 / 2, -720 / 2);
        var resize = new Vector2((inputPos.x * canvasRect.width) / Screen.width, (inputPos.y * canvasRect.height) / Screen.height);
        _point = resize - canvasPos;
        // A touch within 50 units of the center does not grab the wheel; it only plays a sound.
        if (_point.magnitude < 50f)
        {
            _isHandling = false;
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn26", pitchRange: 0, minPitch: 0, loop: false);
            return;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        var uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        var worldPoint = uiCamera.ScreenToWorldPoint(new Vector3(0f, 0, 1000f));
        Debug.Log(worldPoint);

        if (_isHandling)
        {
            var inputPos = (eventData.position + new Vector2(-Screen.width / 2f, -Screen.height / 2f));

            var canvasPos = new Vector2(transform.position.x, transform.position.y) + new Vector2(-1280 / 2, -720 / 2);

            var canvasRect = MonoSingleton<UIManager>.Instance.uiRootTransform.GetComponent<RectTransform>().rect;
            var resize = new Vector2((inputPos.x * canvasRect.width) / Screen.width, (inputPos.y * canvasRect.height) / Screen.height);

            var point = resize - canvasPos;

            // Vector2.Angle is unsigned (0 to 180), so the sign comes from the dot product with
            // _point rotated 90° counterclockwise: it is positive when the pointer moved
            // counterclockwise.
            var angle = Vector2.Angle(_point, point);
            var sign = (Vector2.Dot(new Vector2(-_point.y, _point.x), point) >= 0f ? 1f : -1f);
            _RotZ += angle * sign;
            // For example, at 530 a further 20-degree turn stops at 540.
            _RotZ = Mathf.Clamp(_RotZ, -540, 540);
            // Storing the new offset makes the next drag add only the new increment.
            _point = point;

            transform.localRotation = Quaternion.Euler(0, 0, _RotZ);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A null event still releases the wheel, as does every other path here.
        if (eventData == null)
        {
            _isHandling = false;
            return;
        }

        if (Time.timeScale == 0)
        {
            _isHandling = false;
            return;
        }

        _isHandling = false;
    }

    public float GetAngle()
    {
        return _RotZ;
    }

    /// <summary>
    /// Steps toward zero without crossing it: at -3 with a step of 5, the result clamps from 2 to
    /// 0.
    /// </summary>
    public void SetRotateToZero(float angle)
    {
        if (!_isHandling)
        {
            if (_RotZ < 0)
            {
                _RotZ = Mathf.Clamp(_RotZ + angle, -540, 0);
            }
            else
            {
                _RotZ = Mathf.Clamp(_RotZ - angle, 0, 540);
            }
            transform.localRotation = Quaternion.Euler(0, 0, _RotZ);
        }
    }

    public void SetToZeroVelocity(float velocity)
    {
        _toZeroVelocity = velocity;
    }
}
