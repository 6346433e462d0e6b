/// <summary>
/// A patrol car: an obstacle that drives to and fro like a cart, along its forward over _distance
/// at _moveVelo units a second, waiting _waitTime seconds at each end.
/// </summary>
public class PatrolCarObject : CartObject
{
}
