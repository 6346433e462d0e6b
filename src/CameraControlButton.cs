using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Holds the main camera's view: the camera type (0-2 third-person views at growing distance, 3
/// the driver's seat) and a yaw offset that dragging over this area adds.
/// </summary>
public class CameraControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private Camera _camera;
    private CameraTraking _cameraTraking;
    private Transform _car;

    int _cameraType;
    float _yawOffset;
    bool _isDrag;
    Vector2 _lastPosition;

    // Degrees of view turn per screen pixel dragged.
    float _dragSpeed = 0.3f;

    public void SetCamera()
    {
        _camera = GameObject.Find("MainCameraTarget").GetComponent<Camera>();
        _cameraTraking = _camera.GetComponent<CameraTraking>();
        _car = GameObject.Find("Player").transform.GetChild(0);
        _cameraTraking.SetTarget(_car);
        SetCameraTransform();
    }

    public void ChangeCameraStatus()
    {
        _cameraType = (_cameraType + 1) % 4;
        _yawOffset = 0;
        SetCameraTransform();
        MonoSingleton<UIManager>.Instance.GetView<GameView>().Refresh();
    }

    public int GetCameraType()
    {
        return _cameraType;
    }

    public float GetYawOffset()
    {
        return _yawOffset;
    }

    /// <summary>
    /// Puts the camera back on its view at once; a gear change re-centres the view.
    /// </summary>
    public void SetCameraTransform()
    {
        _yawOffset = 0;
        _cameraTraking.Follow();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        _isDrag = true;
        _lastPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Time.timeScale == 0 || _isDrag == false)
        {
            return;
        }
        _yawOffset = Mathf.Repeat(_yawOffset + (eventData.position.x - _lastPosition.x) * _dragSpeed + 180f, 360f) - 180f;
        _lastPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isDrag = false;
    }
}
