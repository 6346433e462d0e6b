/*
 * Shows a shop built from Consts.MetaInfo lists and kept current from MainManager. SetChild finds
 * one button per item price and one per gold pack, each wired to a handler with its index.
 * Initialize stores the "exit" callback and calls Refresh, which rewrites the gold, price and
 * count labels. An item tap buys through MainManager.BuyItem and refreshes at once, while a pack
 * tap only sends a request to AdaptManager. Closing by button or back key hides the view first and
 * then calls the exit callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop: items bought with gold, and gold packs bought through the platform. A pack is granted
/// only when the platform reports the purchase (AdaptManager.Receive case 9 calls Refresh).
/// </summary>
public class ShopPopup : ViewBase
{
    protected Image _imgBg;
    protected Image _imgPopup;
    protected Button _btnClose;
    protected Image _imgGold;
    protected Text _lblGold;
    protected Image _imgItem;
    protected List<Button> _btnItems;
    protected List<Text> _lblItemPrices;
    protected List<Text> _lblItemCounts;
    protected Image _imgInapp;
    protected List<Button> _btnInapps;
    protected List<Text> _lblInappPrices;
    protected List<Text> _lblInappGolds;

    protected Consts.LambdaFunc _exitCallback;

    public static string GetViewName()
    {
        return "ShopPopup";
    }

    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _btnClose = _imgPopup.transform.Find("btnClose").GetComponent<Button>();
        _imgGold = _imgPopup.transform.Find("imgGold").GetComponent<Image>();
        _lblGold = _imgGold.transform.Find("lblGold").GetComponent<Text>();
        _imgItem = _imgPopup.transform.Find("imgItem").GetComponent<Image>();
        _imgInapp = _imgPopup.transform.Find("imgInapp").GetComponent<Image>();

        _btnClose.onClick.RemoveAllListeners();
        _btnClose.onClick.AddListener(() => { OnClickClose(_btnClose.gameObject); });

        // One item button per entry of the item price list, named from 1.
        _btnItems = new List<Button>();
        _lblItemPrices = new List<Text>();
        _lblItemCounts = new List<Text>();
        // The prefab needs btnItem1 up to btnItemN for N price entries, because a missing child
        // makes Find return null and GetComponent then throws NullReferenceException.
        for (int i = 0; i < Consts.MetaInfo.ItemPriceList.Count; i++)
        {
            // j is a fresh copy for each pass because a for variable is shared by every lambda:
            // with three items, every button would otherwise pass 3.
            int j = i;
            Button btnItem = _imgItem.transform.Find("btnItem" + (j + 1)).GetComponent<Button>();
            _btnItems.Add(btnItem);
            _lblItemPrices.Add(btnItem.transform.Find("lblPrice").GetComponent<Text>());
            _lblItemCounts.Add(btnItem.transform.Find("lblCount").GetComponent<Text>());

            // Clearing first keeps a repeated Initialize on a shown view from stacking a second
            // purchase handler.
            btnItem.onClick.RemoveAllListeners();
            btnItem.onClick.AddListener(() => { OnClickItem(btnItem.gameObject, j); });
        }

        // Six gold packs, one per platform in-app product.
        _btnInapps = new List<Button>();
        _lblInappPrices = new List<Text>();
        _lblInappGolds = new List<Text>();
        // Index j is used for both InAppPriceList and InAppGoldList, so the two lists must stay in
        // the same order.
        for (int i = 0; i < Consts.MetaInfo.InAppGoldList.Count; i++)
        {
            int j = i;
            Button btnInapp = _imgInapp.transform.Find("btnInapp" + (j + 1)).GetComponent<Button>();
            _btnInapps.Add(btnInapp);
            _lblInappPrices.Add(btnInapp.transform.Find("lblPrice").GetComponent<Text>());
            _lblInappGolds.Add(btnInapp.transform.Find("lblGold").GetComponent<Text>());

            btnInapp.onClick.RemoveAllListeners();
            btnInapp.onClick.AddListener(() => { OnClickInapp(btnInapp.gameObject, j); });
        }
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }
        // "isGold" and "isItem" name the part the caller wants; both parts always show here.

        Refresh();
    }

    public override void BackKeyAction()
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        Close();
    }

    public void Refresh()
    {
        // Everything is read again from MainManager, so calling Refresh after any change in gold,
        // items or prices is enough to bring the labels up to date.
        _lblGold.text = MonoSingleton<MainManager>.Instance.GetUserGold().ToString();

        for (int i = 0; i < _btnItems.Count; i++)
        {
            // Entry i pairs the price at index i with GetItem(i), the same index OnClickItem
            // passes to BuyItem.
            _lblItemPrices[i].text = Consts.MetaInfo.ItemPriceList[i].ToString();
            _lblItemCounts[i].text = MonoSingleton<MainManager>.Instance.GetItem(i).ToString();
        }

        // Prices come from the platform (AdaptManager.Receive case 4) in the store's currency.
        for (int i = 0; i < _btnInapps.Count; i++)
        {
            // InAppPriceList needs at least as many entries as InAppGoldList, or this indexing
            // throws ArgumentOutOfRangeException.
            _lblInappPrices[i].text = MonoSingleton<MainManager>.Instance.InAppPriceList[i];
            _lblInappGolds[i].text = Consts.MetaInfo.InAppGoldList[i].ToString();
        }
    }

    protected void Close()
    {
        // Both the close button and the back key end here.
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        // Runs after Hide, so the caller refreshes (or resumes) with the shop gone.
        _exitCallback();
    }

    protected void OnClickClose(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(_btnClose.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        Close();
        Debug.Log("OnClickClose");
    }

    protected void OnClickItem(GameObject go, int index)
    {
        // Taps count only while the shop is on top and its buttons are not locked.
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        // Without enough gold BuyItem changes nothing.
        MonoSingleton<MainManager>.Instance.BuyItem(index);
        // The labels are redrawn whether or not the purchase went through, which also shows the
        // gold that was spent.
        Refresh();
        Debug.Log("OnClickItem " + index);
    }

    protected void OnClickInapp(GameObject go, int index)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        // No Refresh here, because the gold only changes when the platform reports the purchase
        // back.
        MonoSingleton<AdaptManager>.Instance.SendInappPurchase(index);
        Debug.Log("OnClickInapp " + index);
    }
}
