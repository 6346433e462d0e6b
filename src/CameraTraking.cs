using UnityEngine;

/// <summary>
/// On the main camera: follows the player's car every frame in the view the CameraControlButton
/// holds (type 0 and no turn when there is none).
/// </summary>
public class CameraTraking : MonoBehaviour
{
    private Transform _target;
    private CameraControlButton _cameraControl;
    private GearButton _gear;

    // Distance behind and height above the car for the third-person types 0, 1 and 2.
    private Vector2[] _views = { new Vector2(9f, 5f), new Vector2(14f, 9f), new Vector2(6f, 18f) };
    // The driver's seat in the car's space, for type 3.
    private Vector3 _seat = new Vector3(-0.4f, 1.2f, 0.2f);

    public void SetTarget(Transform target)
    {
        _target = target;
    }

    void LateUpdate()
    {
        Follow();
    }

    public void Follow()
    {
        if (_cameraControl == null)
        {
            GameObject button = GameObject.Find("btnCameraControl");
            if (button != null)
            {
                _cameraControl = button.GetComponent<CameraControlButton>();
                _gear = button.transform.parent.Find("btnGear").GetComponent<GearButton>();
            }
        }
        if (_target == null)
        {
            GameObject player = GameObject.Find("Player");
            if (player == null || player.transform.childCount == 0)
            {
                return;
            }
            _target = player.transform.GetChild(0);
        }

        int cameraType = 0;
        float yaw = _target.eulerAngles.y;
        if (_cameraControl != null)
        {
            cameraType = _cameraControl.GetCameraType();
            yaw += _cameraControl.GetYawOffset();
        }

        if (cameraType == 3)
        {
            transform.position = _target.TransformPoint(_seat);
            transform.eulerAngles = new Vector3(5f, yaw, 0);
            return;
        }

        // In R the third-person views look from the front, so the way the car goes is ahead.
        if (_gear != null && _gear.GetCursor() == 2)
        {
            yaw += 180f;
        }
        Vector2 view = _views[cameraType];
        transform.position = _target.position + Quaternion.Euler(0, yaw, 0) * new Vector3(0, view.y, -view.x);
        transform.eulerAngles = new Vector3(Mathf.Atan2(view.y - 1f, view.x) * Mathf.Rad2Deg, yaw, 0);
    }
}
