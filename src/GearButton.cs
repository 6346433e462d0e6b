/*
 * Runs a vertical gear lever made of four stops. Pressing and dragging moves the cursor, and on
 * release it snaps to the nearest stop and refreshes GameView. GetCursor exposes the chosen gear,
 * and every input is ignored while timeScale is 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GearButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public GameObject _objCursor;
    public List<GameObject> _imgGear;

    private GameView _gameView;
    
    int _cursorIndex;

    bool _isClick;

    List<int> _listGear;

    /// <summary>
    /// The start gear comes from Consts.MetaInfo.startGear. The four y stops run from the bottom,
    /// index 0 at -96, up to index 3 at 96.
    /// </summary>
    public GearButton()
    {
        _cursorIndex = Consts.MetaInfo.startGear;
        _listGear = new List<int> { -96, -32, 32, 96 };
    }

	// Start is called before the first frame update
	void Start()
    {
        _gameView = UIManager.Instance.GetView<GameView>();

        for(int i = 0; i < _imgGear.Count; i++)
        {
            _imgGear[i].SetActive(i == _cursorIndex);
        }

        _objCursor.transform.localPosition = new Vector3(29f, _listGear[_cursorIndex], 0f);

	}

  // Update is called once per frame
  void Update()
    {

    }


  public void OnPointerDown(PointerEventData eventData)
  {
    if (Time.timeScale == 0)
    {
      return;
    }
    _isClick = true;
    // Scales the screen position to a 1280×720 frame. Example: a touch at (960, 540) on a
    // 1920×1080 screen becomes (640, 360).
    Vector2 localPoint = new Vector2(eventData.position.x * 1280 / Screen.width , eventData.position.y * 720 / Screen.height);
    MoveObject(localPoint);
  }

    public void OnDrag(PointerEventData eventData)
    {
    if (Time.timeScale == 0)
    {
      return;
    }
    if (_isClick == false)
        {
            return;
        }

        Vector2 localPoint = new Vector2(eventData.position.x * 1280 / Screen.width, eventData.position.y * 720 / Screen.height);
        MoveObject(localPoint);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    // A null event only ends the press, without moving the cursor or refreshing.
    if (eventData == null)
    {
      _isClick = false;
      return;
    }
    // A release while paused clears the press but neither snaps the cursor nor refreshes GameView.
    if (Time.timeScale == 0)
    {
      _isClick = false;
      return;
    }
    if (_isClick == false)
        {
            return;
        }

        _isClick = false;

        Vector2 localPoint = new Vector2(eventData.position.x * 1280 / Screen.width, eventData.position.y * 720 / Screen.height);
        MoveObject(localPoint, true);

        _gameView.Refresh();
    }

    public int GetCursor()
    {
        return _cursorIndex;
    }

    void MoveObject(Vector3 position, bool pointerUp = false)
    {
        int index = 0;
        Vector3 inputPosition = transform.InverseTransformPoint(position);

        // Keeps the cursor between the lowest stop (-96) and the highest (96).
        inputPosition.y = Mathf.Clamp(inputPosition.y, _listGear[0], _listGear[_listGear.Count - 1]);

        _objCursor.transform.localPosition = new Vector3(29f, inputPosition.y, 0f);

        for (int i = 0; i < _listGear.Count; i++)
        {
            if (i == _listGear.Count - 1)
            {
                index = i;
                break;
            }

            // The gear is the first stop whose midpoint with the next stop lies above the cursor,
            // and the midpoints are -64, 0 and 64. Example: y = 10 gives index 2, and y = 70 falls
            // through to index 3.
            if (_objCursor.transform.localPosition.y < (_listGear[i] + _listGear[i + 1]) / 2)
            {
                index = i;
                break;
            }
        }

        // The click sound plays only when the gear changes, so dragging within one band is silent.
        if(_cursorIndex != index)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn23");
        }

        // Each move finds btnCameraControl by name, so the call fails if that object does not
        // exist.
        var cameraControlButton = GameObject.Find("btnCameraControl").GetComponent<CameraControlButton>();
        cameraControlButton.SetCameraTransform();

        _cursorIndex = index;

        for(int i = 0; i < _imgGear.Count; i++)
        {
            _imgGear[i].SetActive(i == _cursorIndex);
        }

        // While dragging, the cursor follows the finger freely. Only on release does it snap to
        // the chosen stop.
        if(pointerUp)
        {
            _objCursor.transform.localPosition = new Vector3(29f, _listGear[_cursorIndex], 0f);
        }
    }
}
