/*
 * Replays a recorded car run as a ghost. SetRecordCar supplies the recording, and SetCar must run
 * next: it creates the three tween sequences, then spawns the chosen car prefab under this object
 * on the Ghost layer with the ghost material. After that the caller invokes SetAnimation once per
 * replay frame. Each call finishes the previous tweens and returns 2 or 3 once the recorded clear
 * or game-over frame is reached. Otherwise it tweens position, rotation and wheel spin toward that
 * frame's sample, returning 1 while samples remain and 0 once it holds the last one.
 */
using DG.Tweening;
using UnityEngine;

public class GhostObject : MonoBehaviour
{
    private int _frame;
    private Sequence _seqPos;
    private Sequence _seqRot;
    private Sequence _seqTire;
    private float _moveDistance;
    private GameObject _carObject;
    /// <summary>
    /// -1 means no car was requested; SetCar then picks one at random.
    /// </summary>
    private int _carIndex = -1;
    private Consts.RecordCar _recordCar = new Consts.RecordCar();

    public void SetRecordCar(Consts.RecordCar recordCar)
    {
        _recordCar = recordCar;
    }

    public Consts.RecordCar GetRecordCar()
    {
        return _recordCar;
    }

    public void SetCar(int carIndex)
    {
        // SetAnimation calls IsPlaying on these sequences, so SetCar has to run before the first
        // SetAnimation.
        _seqPos = DOTween.Sequence();
        _seqRot = DOTween.Sequence();
        _seqTire = DOTween.Sequence();
        _carIndex = carIndex;
        if (_carIndex == -1) {
            // The integer overload of Random.Range excludes the maximum, so only indices 0 to 3
            // are picked.
            _carIndex = Random.Range(0, 4);
        }

        string carName = Consts.MetaInfo.playerCarList[_carIndex];
        _carObject = Instantiate(Resources.Load<GameObject>("Prefabs/InGame/Object/" + carName), transform);
        var ghostMaterial = Resources.Load<Material>("Materials/Cars_Ghost");
        _carObject.layer = LayerMask.NameToLayer("Ghost");
        _carObject.GetComponent<Renderer>().material = ghostMaterial;
        foreach(Transform objTransform in _carObject.transform)
        {
            // Children named "Shadow" keep their own layer and material; every other direct child
            // is given the ghost material through its Renderer.
            if(objTransform.name.CompareTo("Shadow") != 0)
            {
                objTransform.gameObject.layer = LayerMask.NameToLayer("Ghost");
                objTransform.GetComponent<Renderer>().material = ghostMaterial;
            }
        }
    }

    public int SetAnimation(int frame, float animationTime)
    {
        int res = 0;
        // A tween still running from the previous frame is completed and killed before new
        // tweens are added.
        if (_seqPos.IsPlaying())
        {
            _seqPos.Kill(true);
        }
        if(_seqRot.IsPlaying())
        {
            _seqRot.Kill(true);
        }
        if(_seqTire.IsPlaying())
        {
            _seqTire.Kill(true);
        }
        // The clear frame is checked before the game-over frame, and -1 means that event never
        // happened; both return before any new tween is built.
        if(_recordCar.gameClearFrame != -1 && _recordCar.gameClearFrame <= frame)
        {
            return 2;
        }
        if(_recordCar.gameOverFrame != -1 && _recordCar.gameOverFrame <= frame)
        {
            return 3;
        }

        int curFrame;
        // For example, with 100 samples frame 99 uses sample 99 and returns 1, while frame 120
        // keeps using sample 99 and returns 0.
        if(_recordCar.listPosition.Count > frame)
        {
            curFrame = frame;
            res = 1;
        }
        else {
            curFrame = _recordCar.listPosition.Count - 1;
        }
        _moveDistance += Vector3.Dot(_recordCar.listPosition[curFrame] - this.transform.position, this.transform.forward);

        // A started sequence takes no more tweens, so each frame gets new ones.
        _seqPos = DOTween.Sequence();
        _seqRot = DOTween.Sequence();
        _seqTire = DOTween.Sequence();
        _seqPos.Append(
            transform.DOMove(_recordCar.listPosition[curFrame], animationTime).SetEase(Ease.Linear)
        );

        _seqPos.Play();
        
        foreach(Transform objTransform in _carObject.transform)
        {
            if(objTransform.name.CompareTo("Shadow") != 0)
            {
                // The wheel spin is the forward distance to the target times 114 degrees, added
                // about each child's local X axis; 0.5 units forward gives 57 degrees.
                _seqTire.Join(
                    objTransform.gameObject.transform.DOLocalRotate(new Vector3(Vector3.Dot(_recordCar.listPosition[curFrame] - this.transform.position, this.transform.forward) * 114, 0, 0), animationTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear)
                );
            }
        }
        _seqTire.Play();
        // Rotation uses the same duration and linear ease as the move, so heading and position
        // reach the sample together.
        _seqRot.Append(transform.DORotate(_recordCar.listEulerAngles[curFrame], animationTime).SetEase(Ease.Linear));
        _seqRot.Play();
        return res;
    }
}
