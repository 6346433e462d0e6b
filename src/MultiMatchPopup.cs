/*
 * Shows the two players of a versus match and starts the round. Initialize picks its path by the
 * keys in options: "mapIndex" marks the start, "isWaiting" only toggles the waiting label, and
 * anything else is the room. Each path ends in Refresh, which redraws flags and names from the
 * stored fields. The start path runs StartGame, which after 1.5 unscaled seconds hides the popup
 * and loads the game scene in GM_MULTI mode on the chosen stage. The back key stops that coroutine
 * and sends the game exit to AdaptManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Versus matching. The platform's messages call Initialize with the room (the player alone), the
/// waiting state, or the start (both players and the map), which loads the versus round.
/// </summary>
public class MultiMatchPopup : ViewBase
{
    protected Image _imgFlag1;
    protected Text _lblName1;
    protected Image _imgFlag2;
    protected Text _lblName2;
    protected Text _lblWaiting;

    /// <summary>
    /// These fields keep what is shown between Initialize calls, so a waiting message can redraw
    /// without the players being sent again.
    /// </summary>
    protected string _nation1 = string.Empty;
    protected string _name1 = string.Empty;
    protected string _nation2 = string.Empty;
    protected string _name2 = string.Empty;
    protected bool _isWaiting;
    protected bool _isRealMulti;
    protected int _stage;

    public static string GetViewName()
    {
        return "MultiMatchPopup";
    }

    protected override void SetChild()
    {
        Transform imgPopup = transform.Find("imgPopup");
        _imgFlag1 = imgPopup.Find("imgFlag1").GetComponent<Image>();
        _lblName1 = imgPopup.Find("lblName1").GetComponent<Text>();
        _imgFlag2 = imgPopup.Find("imgFlag2").GetComponent<Image>();
        _lblName2 = imgPopup.Find("lblName2").GetComponent<Text>();
        _lblWaiting = imgPopup.Find("lblWaiting").GetComponent<Text>();
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        // SetChild runs on every Initialize, so the child references are looked up again each
        // time.
        SetChild();

        if (options.ContainsKey("mapIndex"))
        {
            // The start message must carry all four name and nation keys; a missing key throws
            // KeyNotFoundException and a non-string value an InvalidCastException.
            _nation1 = (string)options["nation1"];
            _name1 = (string)options["name1"];
            _nation2 = (string)options["nation2"];
            _name2 = (string)options["name2"];
            _isWaiting = false;

            int mapIndex = (int)options["mapIndex"];
            // For example, mapIndex 1 plays a real match on stage 1, while -1 takes the practice
            // branch below.
            _isRealMulti = mapIndex != -1;
            if (_isRealMulti)
            {
                _stage = mapIndex;
            }
            else
            {
                // Map index -1 is a practice round against a recorded run: a made-up rival on a
                // random versus stage.
                _name2 = MonoSingleton<MainManager>.Instance.GetMultiFakeName();
                _nation2 = MonoSingleton<MainManager>.Instance.GetMultiFakeNation();
                _stage = MonoSingleton<MainManager>.Instance.GetMultiStage();
            }

            // Stopping first means a repeated start message restarts the 1.5 second wait instead
            // of running two coroutines that would each load the scene.
            StopCoroutine("StartGame");
            StartCoroutine("StartGame");
        }
        else if (options.ContainsKey("isWaiting"))
        {
            // Keeps the players already shown.
            _isWaiting = (bool)options["isWaiting"];
        }
        else
        {
            // The room: the player alone, the rival's slot empty.
            _nation1 = (string)options["nation1"];
            _name1 = (string)options["name1"];
            _nation2 = string.Empty;
            _name2 = string.Empty;
            _isWaiting = false;
            // A room message also cancels a start that is still counting down.
            StopCoroutine("StartGame");
        }

        Refresh();
    }

    public override void BackKeyAction()
    {
        // Leaves the room.
        StopCoroutine("StartGame");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

        MonoSingleton<AdaptManager>.Instance.SendGameExit();
    }

    protected void Refresh()
    {
        _imgFlag1.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation1);
        _lblName1.text = _name1;

        // An empty nation2, as in the room, hides the second flag and leaves the rival's slot
        // blank.
        _imgFlag2.gameObject.SetActive(!string.IsNullOrEmpty(_nation2));
        if (!string.IsNullOrEmpty(_nation2))
        {
            _imgFlag2.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation2);
        }
        _lblName2.text = _name2;

        _lblWaiting.gameObject.SetActive(_isWaiting);
        _lblWaiting.text = MonoSingleton<TextManager>.Instance.GetText(TextList.MULTI_WAITINGOPP);
    }

    IEnumerator StartGame()
    {
        // Both players stay on show for a moment; unscaled, as the popup runs at timeScale 0 too.
        float endTime = Time.unscaledTime + 1.5f;
        while (Time.unscaledTime < endTime)
        {
            yield return null;
        }

        Dictionary<string, object> options = new Dictionary<string, object>();
        options.Add("name1", _name1);
        options.Add("nation1", _nation1);
        options.Add("name2", _name2);
        options.Add("nation2", _nation2);
        options.Add("isRealMulti", _isRealMulti);

        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        // The options carry the names, nations and isRealMulti into the round, and _stage picks
        // its level.
        MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), _stage, GameMode.GM_MULTI, false, options);
    }
}
