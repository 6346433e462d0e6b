using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The pedals: the accelerator and the brake side by side. A press or drag picks the pedal under
/// the finger; releasing lets both go.
/// </summary>
public class BreakAccelButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private Image _imgAccel;
    private Image _imgBreak;
    private GameView _gameView;

    // 0 none, 1 accelerator, 2 brake.
    int _cursorIndex;

    bool _isClick;

    void Awake()
    {
        _imgAccel = transform.Find("imgAccel").GetComponent<Image>();
        _imgBreak = transform.Find("imgBreak").GetComponent<Image>();
    }

    void Start()
    {
        _gameView = UIManager.Instance.GetView<GameView>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Input is ignored while the game is paused (timeScale 0).
        if (Time.timeScale == 0)
        {
            return;
        }
        _isClick = true;
        SetCursor(GetPedal(eventData.position));
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Time.timeScale == 0 || _isClick == false)
        {
            return;
        }
        SetCursor(GetPedal(eventData.position));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isClick = false;
        // A null event is the pause releasing the pedals; the view is refreshed by the pause.
        if (eventData == null)
        {
            _cursorIndex = 0;
            RefreshImage();
            return;
        }
        SetCursor(0);
    }

    public int GetCursor()
    {
        return _cursorIndex;
    }

    int GetPedal(Vector2 position)
    {
        if (ParkUtils.RectTransformToScreenSpace(_imgAccel.GetComponent<RectTransform>()).Contains(position))
        {
            return 1;
        }
        if (ParkUtils.RectTransformToScreenSpace(_imgBreak.GetComponent<RectTransform>()).Contains(position))
        {
            return 2;
        }
        return 0;
    }

    void SetCursor(int index)
    {
        if (_cursorIndex == index)
        {
            return;
        }
        _cursorIndex = index;
        RefreshImage();
        // The tutorial pointer follows the pedal, so the view is refreshed on a change.
        _gameView.Refresh();
    }

    void RefreshImage()
    {
        _imgAccel.color = _cursorIndex == 1 ? Color.gray : Color.white;
        _imgBreak.color = _cursorIndex == 2 ? Color.gray : Color.white;
    }
}
