using UnityEngine;

/// <summary>
/// A patrol car: an obstacle driving to and fro along its forward over _distance at _moveVelo
/// units a second, waiting _waitTime seconds at each end.
/// </summary>
public class PatrolCarObject : MonoBehaviour
{
    public float _moveVelo;
    public float _waitTime;
    public float _distance;

    private Vector3 _startPosition;
    private Vector3 _direction;
    private float _moved;
    private bool _isOutward = true;
    private float _wait;

    void Start()
    {
        // The values are set after Instantiate, so the path is taken here.
        _startPosition = transform.position;
        _direction = transform.forward;
    }

    void Update()
    {
        if (_wait > 0)
        {
            _wait -= Time.deltaTime;
            return;
        }

        float target = _isOutward ? _distance : 0;
        _moved = Mathf.MoveTowards(_moved, target, _moveVelo * Time.deltaTime);
        transform.position = _startPosition + _direction * _moved;
        if (_moved == target)
        {
            _isOutward = !_isOutward;
            _wait = _waitTime;
        }
    }
}
