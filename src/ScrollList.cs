using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainView's stage list (imgBg/ScrollList): one item per stage with its stars. A stage is open
/// once the stage before it has stars; tapping an open stage starts it.
/// </summary>
public class ScrollList : MonoBehaviour
{
    protected float _itemSpace = 220f;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Cleared at once rather than with Destroy, so a rebuild in the same frame as Start does
        // not leave the old items beside the new ones.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }

        int stageCount = MonoSingleton<MainManager>.Instance.GetStageCount();
        for (int i = 1; i <= stageCount; i++)
        {
            int stageNumber = i;
            GameObject item = Instantiate(Resources.Load<GameObject>("Prefabs/UI/StageItem"), transform);
            item.name = "StageItem" + stageNumber;
            // A single row centred on the list.
            item.transform.localPosition = new Vector3((stageNumber - 1 - (stageCount - 1) / 2f) * _itemSpace, 0f, 0f);

            int star = MonoSingleton<MainManager>.Instance.GetStageStar(stageNumber);
            bool isOpen = stageNumber == 1
                || MonoSingleton<MainManager>.Instance.GetStageStar(stageNumber - 1) > 0
                || Consts.MetaInfo.debugStageOpen;

            item.transform.Find("lblStage").GetComponent<Text>().text = stageNumber.ToString();
            for (int s = 1; s <= 3; s++)
            {
                item.transform.Find("imgStar" + s).gameObject.SetActive(s <= star);
            }
            item.transform.Find("imgLock").gameObject.SetActive(!isOpen);

            Button btnItem = item.GetComponent<Button>();
            btnItem.interactable = isOpen;
            btnItem.onClick.RemoveAllListeners();
            btnItem.onClick.AddListener(() => { OnClickStage(btnItem.gameObject, stageNumber); });
        }
    }

    protected void OnClickStage(GameObject go, int stageNumber)
    {
        // Taps count only while the main menu itself is on top.
        if (!MonoSingleton<UIManager>.Instance.IsTopView(MainView.GetViewName())) return;
        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        // Ad point type 0 is the stage list.
        MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), stageNumber, GameMode.GM_STAGE, MonoSingleton<MainManager>.Instance.SetFullAds(0));
        Debug.Log("OnClickStage " + stageNumber);
    }
}
