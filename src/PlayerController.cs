using UnityEngine;

/// <summary>
/// The player's car. Drives from GameView's pedal, gear and wheel through its Rigidbody, reports
/// spots and hits to GameView, and wears the car chosen in the garage.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private float _maxForwardSpeed = 8f;
    private float _maxBackwardSpeed = 4f;
    private float _accel = 6f;
    private float _brake = 20f;
    private float _coast = 2f;
    // Degrees of heading per unit driven with the wheel at full lock (540).
    private float _turnRate = 12f;

    private GameView _gameView;
    private BreakAccelButton _btnBreakAccel;
    private GearButton _btnGear;
    private HandleButton _btnHand;
    private Rigidbody _rigidbody;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void Start()
    {
        string carName = Consts.MetaInfo.playerCarList[MainManager.Instance.GetCarIndex()];
        GameObject car = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/Object/" + carName), transform);
        car.transform.localPosition = Vector3.zero;
        car.transform.localRotation = Quaternion.identity;
    }

    public void SetButton()
    {
        _gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();
        _btnBreakAccel = _gameView.transform.Find("btnBreakAccel").GetComponent<BreakAccelButton>();
        _btnGear = _gameView.transform.Find("btnGear").GetComponent<GearButton>();
        _btnHand = _gameView.transform.Find("btnHand").GetComponent<HandleButton>();
    }

    void FixedUpdate()
    {
        if (_gameView == null)
        {
            return;
        }

        float dt = Time.deltaTime;
        int pedal = _btnBreakAccel.GetCursor();
        int gear = _btnGear.GetCursor();

        // The speed is read back from the body, so a crash that zeroes the velocity stops the car.
        float speed = Vector3.Dot(_rigidbody.velocity, transform.forward);

        if (gear == 3)
        {
            // P holds the car still.
            speed = 0;
        }
        else if (pedal == 2)
        {
            speed = Mathf.MoveTowards(speed, 0, _brake * dt);
        }
        else if (pedal == 1 && gear == 0)
        {
            speed = Mathf.MoveTowards(speed, _maxForwardSpeed, _accel * dt);
        }
        else if (pedal == 1 && gear == 2)
        {
            speed = Mathf.MoveTowards(speed, -_maxBackwardSpeed, _accel * dt);
        }
        else
        {
            // No pedal, or the accelerator in N: the car coasts down.
            speed = Mathf.MoveTowards(speed, 0, _coast * dt);
        }

        // A positive wheel angle is a counter-clockwise turn (left), which lowers the heading.
        // Reversing swings the heading the other way, as a real car does.
        float yaw = -_btnHand.GetAngle() / 540f * _turnRate * speed * dt;
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + yaw, 0);

        _rigidbody.velocity = transform.forward * speed;
    }

    private bool IsSpot(Collider other)
    {
        return other.transform.parent != null && other.transform.parent.name == "MissionObject";
    }

    void OnTriggerEnter(Collider other)
    {
        if (_gameView == null || !IsSpot(other))
        {
            return;
        }
        _gameView.RefreshMission(true);
    }

    void OnTriggerStay(Collider other)
    {
        if (_gameView == null || !IsSpot(other))
        {
            return;
        }
        // Parked: on the spot, braking, in P. The spot goes at once, since the count of spots left
        // is the missions left.
        if (_btnBreakAccel.GetCursor() == 2 && _btnGear.GetCursor() == 3)
        {
            DestroyImmediate(other.gameObject);
            _gameView.RefreshMission(false, true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (_gameView == null || !IsSpot(other))
        {
            return;
        }
        _gameView.RefreshMission(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (_gameView == null || ADS_Center.Instance.isWudi)
        {
            return;
        }
        // A cone already thrown off does not count again.
        if (collision.gameObject.layer == LayerMask.NameToLayer("HitEndObject"))
        {
            return;
        }
        _gameView.AddCrashCount(collision.contacts[0].point);
    }

    void OnCollisionStay(Collision collision)
    {
        if (ADS_Center.Instance.isWudi || collision.gameObject.layer == LayerMask.NameToLayer("HitEndObject"))
        {
            return;
        }
        // Obstacles block the car: it stops when driving into one and may back away.
        if (Vector3.Dot(_rigidbody.velocity, collision.contacts[0].normal) < 0)
        {
            _rigidbody.velocity = Vector3.zero;
        }
    }
}
