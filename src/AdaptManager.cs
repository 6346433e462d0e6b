/*
 * Bridges the game and the Android host activity in both directions. Outgoing requests go through
 * the send overloads, which call one of three Java methods on the current UnityPlayer activity,
 * passing an integer type code from Consts.SENDTYPE plus ints, a string or bytes. Incoming
 * messages arrive as '|'-separated strings in the AdaptReceive methods, which parse the type code
 * and payload and hand them to Receive. Receive switches on Consts.RECVTYPE to update shared state
 * in MainManager, save user info, and show or refresh UI views. For some cases it also sends a
 * reply back through the same send path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AdaptManager : MonoSingleton<AdaptManager>
{
    /// <summary>
    /// Cached handles to the UnityPlayer class and its current activity, filled on first use by
    /// GetActivity and reused by every send.
    /// </summary>
    private AndroidJavaClass _jc;
    private AndroidJavaObject _jo;

#region AdaptSend
    /// <summary>
    /// The shorter int overloads pad the missing numbers with 0, so every int message reaches Java
    /// as a type plus exactly three ints.
    /// </summary>
    public void send(Consts.SENDTYPE type)
    {
        send(type, 0, 0, 0);
    }

    public void send(Consts.SENDTYPE type, int number1)
    {
        send(type, number1, 0, 0);
    }

    public void send(Consts.SENDTYPE type, int number1, int number2)
    {
        send(type, number1, number2, 0);       
    }

    public void send(Consts.SENDTYPE type, int number1, int number2, int number3)
    {
        // The enum is cast to int because the Java side receives plain integer codes; the three
        // numbers follow in order as further arguments.
        GetActivity().Call("AdaptSend", (int)type, number1, number2, number3);
    }

    public void send(Consts.SENDTYPE type, byte[] data)
    {
        GetActivity().Call("AdaptSendByte", (int)type, data);
    }

    public void send(Consts.SENDTYPE type, string data)
    {
        GetActivity().Call("AdaptSendString", (int)type, data);
    }

    private AndroidJavaObject GetActivity()
    {
        // The lookup runs once; later calls reuse the cached activity. Only _jo is checked, so a
        // null currentActivity would repeat the lookup on the next call.
        if (_jo == null)
        {
            _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return _jo;
    }

    public void SendUUID()
    {
        // Sends the uuid held by MainManager as the string payload.
        send(Consts.SENDTYPE.UUID, MainManager.Instance.uuid);
    }

    public void SendAppName()
    {
        send(Consts.SENDTYPE.APPNAME);
    }

    public void SendAppVersion()
    {
        send(Consts.SENDTYPE.APPVERSION);
    }
    
    public void SendSignIn()
    {
        send(Consts.SENDTYPE.LOGIN);
    }

    public void SendSignOut()
    {
        send(Consts.SENDTYPE.LOGOUT);
    }

    public void SendAchivements()
    {
        send(Consts.SENDTYPE.ACHIEVEMENTS_VIEW);
    }

    public void SendLeaderboards()
    {
        send(Consts.SENDTYPE.LEADERBOARD_VIEW);
    }

    public void SendReward()
    {
        send(Consts.SENDTYPE.REWARD);
    }

    public void SendYoutube()
    {
        send(Consts.SENDTYPE.YOUTUBE_LINK);   
    }

    public void SendFacebook()
    {
        send(Consts.SENDTYPE.FACEBOOK_LINK);
    }

    public void SendHelp()
    {
        send(Consts.SENDTYPE.HELP);
    }

    /// <summary>
    /// The app name goes out as the string payload of a REVIEW request.
    /// </summary>
    public void SendReview(string appName)
    {
        send(Consts.SENDTYPE.REVIEW, appName);
    }

    public void SendShare()
    {
        send(Consts.SENDTYPE.SHARE_LINK);
    }

    public void SendMoreGame()
    {
        send(Consts.SENDTYPE.MOREGAMES);
    }

    public void SendLeaderboardRecode(Consts.LEADERBOARD type, int count)
    {
        // The enum value goes out as the first number and the count as the second; the third is
        // padded with 0.
        send(Consts.SENDTYPE.LEADERBOARD_RECODE, (int)type, count);   
    }

    public void SendAchievementRecode(Consts.ACHIEVEMENT type, int count)
    {
        // Same layout as the leaderboard record: enum value first, count second.
        send(Consts.SENDTYPE.ACHIEVEMENTS_RECODE, (int)type, count);
    }

    public void SendShowMidAd()
    {
        send(Consts.SENDTYPE.SHOWMIDAD);
    }

    public void SendHideMidAd()
    {
        send(Consts.SENDTYPE.HIDEMIDAD);
    }

    public void SendShowBarAd()
    {
        send(Consts.SENDTYPE.SHOWAD);
    }

    public void SendHideBarAd()
    {
        send(Consts.SENDTYPE.HIDEAD);
    }

    public void SendFullAd()
    {
        send(Consts.SENDTYPE.FULLAD);
    }

    public void SendRewardAd()
    {
        send(Consts.SENDTYPE.REWARDAD);
    }

    public void SendMultiplay()
    {
        send(Consts.SENDTYPE.GAME_MULTIGAME);
    }

    public void SendMultiplay_MapIndex()
    {
        // Used both on demand and in reply to an incoming GAME_MAPINDEX request, answering with
        // MainManager's current multiplayer stage.
        int index = MainManager.Instance.GetMultiStage();
        send(Consts.SENDTYPE.GAME_MAPINDEX, index);
    }

    public void SendGameCrossData(string data)
    {
        send(Consts.SENDTYPE.GAME_CROSSDATA, data);
    }

    public void SendGameRematch()
    {
        send(Consts.SENDTYPE.GAME_REMATCH);
    }

    public void SendGameExit()
    {
        send(Consts.SENDTYPE.GAME_EXIT);
    }

    public void SendGameStartRematch()
    {
        send(Consts.SENDTYPE.GAME_START_REMATCH);
    }

    public void SendInappPurchase(int index)
    {
        // The purchase index travels as the first number; the other two are 0.
        send(Consts.SENDTYPE.INAPP_PURCHASE, index);
    }

    public void SendGooglePlaySave()
    {
        bool success = false;
        // Reads the stored user info, serialises it with JsonUtility and sends the resulting JSON
        // string as the save payload.
        string saveString = JsonUtility.ToJson(FileManager.Instance.ReadUserInfo(ref success));
        Debug.Log("CUSTOM sendGooPlaySave : " + saveString);
        send(Consts.SENDTYPE.SAVEDGAME_SAVE, saveString);
    }

    public void SendToastMessage(string msg)
    {
        send(Consts.SENDTYPE.TOAST, msg);
    }

    public void SendToastQuickMessage(string msg)
    {
        send(Consts.SENDTYPE.TOAST_QUICK, msg);
    }
#endregion

#region AdaptReceive

    public void AdaptReceive(string data)
    {
        // The payload is just the type code, e.g. "3" gives Receive(3, 0, null, null). Non-numeric
        // text makes int.Parse throw.
        int type = int.Parse(data);
        Receive(type, 0, null, null);
    }

    public void AdaptReceiveInt(string receiveData)
    {
        // Expects "type|value", e.g. "8|2" gives type 8 and intData 2. Fewer than two fields
        // throws on types[1], and any fields after the second are ignored.
        string[] types = receiveData.Split('|');
        int type = int.Parse(types[0]);
        int data = int.Parse(types[1]);
        Receive(type, data, null, null);
    }

    public void AdaptReceiveString(string receiveData)
    {
        string[] types = receiveData.Split('|');
        int type = int.Parse(types[0]);
        // Everything after the type becomes strData, e.g. "10|KR|Alice" gives type 10 and {"KR",
        // "Alice"}. A bare "10" gives an empty array. Split keeps empty fields, so "10|" gives one
        // empty string.
        string[] data = new string[types.Length - 1];
        for (int i = 1; i < types.Length; i++)
        {
            data.SetValue(types[i], i - 1);
        }
        Receive(type, 0, data, null);
    }

    public void AdaptReceiveByteArray(string data)
    {
        string[] tokens = data.Split('|');
        // Each field after the type must parse as a byte from 0 to 255, e.g. "4|10|255" gives type
        // 4 and {10, 255}. A value such as 256 makes Byte.Parse throw.
        byte[] bytes = new byte[tokens.Length-1];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = Byte.Parse(tokens[i+1]);
        }
        Receive(int.Parse(tokens[0]), 0, null, bytes);
    }

    /// <summary>
    /// Each case reads only the payload kind its sender fills: intData from AdaptReceiveInt,
    /// strData from AdaptReceiveString and byteData from AdaptReceiveByteArray; the others arrive
    /// as 0 or null. A type code with no matching case does nothing. Cases that index strData need
    /// at least that many strings.
    /// </summary>
    public void Receive(int type, int intData, string[] strData, byte[] byteData)
    {
        switch((Consts.RECVTYPE)type)
        {
            case Consts.RECVTYPE.APPNAME:
                MainManager.Instance.appName = strData[0];
                break;
            case Consts.RECVTYPE.APPVERSION:
                MainManager.Instance.appVersion = strData[0];
                break;
            case Consts.RECVTYPE.LANGUAGE:
                MainManager.Instance.language = (Consts.LANGUAGE)intData;
                // Text data is reloaded right after the language is stored, so later GetText calls
                // use the new language.
                TextManager.Instance.ReadTextData(MainManager.Instance.language);            
                break;
            case Consts.RECVTYPE.NATION:
                MainManager.Instance.nation = strData[0];
                break;
            case Consts.RECVTYPE.INAPPLIST:
                // Prices are copied by position into the existing list, so InAppPriceList must
                // already hold at least as many entries as strings received.
                for(int i=0; i<strData.Length; i++)
                {
                    MainManager.Instance.InAppPriceList[i] = strData[i];
                }
                break;
            case Consts.RECVTYPE.LOGIN:         // SignIn
                MainManager.Instance.signIn = true;
                // Runs the achievement and leaderboard checks with -1 once signed in. The
                // GameCenter popup is refreshed only when it is the top view.
                MainManager.Instance.CheckAchievement(-1);
                MainManager.Instance.CheckLeaderboard(-1);
                if (UIManager.Instance.IsTopView(GameCenterPopup.GetViewName()))
                {
                    GameCenterPopup popup = (GameCenterPopup)UIManager.Instance.GetView(GameCenterPopup.GetViewName());
                    popup.Refresh();
                }
                break;
            case Consts.RECVTYPE.LOGOUT:         // SignOut
                MainManager.Instance.signIn = false;
                if (UIManager.Instance.IsTopView(GameCenterPopup.GetViewName()))
                {
                    GameCenterPopup popup = (GameCenterPopup)UIManager.Instance.GetView(GameCenterPopup.GetViewName());
                    popup.Refresh();
                }
                break;
            case Consts.RECVTYPE.ADS_READY:         // VideoReady
                Debug.Log("AdsReadyReceive");
                // Sets video ads available for index 1, then refreshes the main view and any
                // result popup so their gold and reward buttons match.
                MainManager.Instance.SetVideoAds(true, 1);
                MainView mainView = UIManager.Instance.GetView<MainView>();
                if (mainView != null)
                {
                    mainView.Refresh();
                }
                GameResultPopup popup2 = UIManager.Instance.GetView<GameResultPopup>();
                if(popup2 != null)
                {
                    popup2.Refresh_Gold(MainManager.Instance.GetUserGold(), true);
                    popup2.Refresh_RewardBtns();
                }
                break;
            case Consts.RECVTYPE.ADS_REWARD:         // VideoComplete
                // Credits the fixed video-ad gold and turns video ads off for both indices 0 and
                // 1. The gold is saved before the views refresh.
                MainManager.Instance.AddGold(Consts.MetaInfo.adsVideoGold);
                MainManager.Instance.SetVideoAds(false, 0);
                MainManager.Instance.SetVideoAds(false, 1);
                MainManager.Instance.WriteUserInfo(true);
                MainView mainView2 = UIManager.Instance.GetView<MainView>();
                if (mainView2 != null)
                {
                    mainView2.Refresh();
                }
                GameResultPopup popup3 = UIManager.Instance.GetView<GameResultPopup>();
                if (popup3 != null)
                {
                    popup3.Refresh_Gold(MainManager.Instance.GetUserGold(), true);
                    popup3.Refresh_RewardBtns();
                }
                break;
            case Consts.RECVTYPE.INAPP_PURCHASE:         // InappPurchase
                // BuyInapp receives the product index from intData. The main view and shop popup
                // are then refreshed if they exist.
                MainManager.Instance.BuyInapp(intData);
                MainView mainView3 = UIManager.Instance.GetView<MainView>();
                if (mainView3 != null)
                {
                    mainView3.Refresh();
                }
                ShopPopup shopView = UIManager.Instance.GetView<ShopPopup>();
                if (shopView != null)
                {
                    shopView.Refresh();
                }
                break;
            case Consts.RECVTYPE.SAVEDGAME_LOAD:        // GooglePlaySaveLoad
                // An empty string means there is no save data to load. Nothing changes and no view
                // refreshes.
                if (strData[0].CompareTo(string.Empty) != 0)
                {
                    Consts.UserInfo recvInfo = JsonUtility.FromJson<Consts.UserInfo>(strData[0]);
                    // The received data is used only when its saveCount is higher. For example,
                    // local 3 and remote 5 writes the remote record to file, reloads MainManager
                    // from it and saves again, while local 5 and remote 5 keeps the local data.
                    // The main view refreshes in either case.
                    if (MainManager.Instance.GetUserInfo().saveCount < recvInfo.saveCount)
                    {
                        FileManager.Instance.WriteUserInfo(recvInfo);
                        MainManager.Instance.InitUserInfo();
                        MainManager.Instance.WriteUserInfo(true);
                    }

                    MainView mainView4 = UIManager.Instance.GetView<MainView>();
                    if (mainView4 != null)
                    {
                        mainView4.Refresh();
                        mainView4.Refresh_ItemList();
                    }
                }
                break;
            case Consts.RECVTYPE.REWARD:        // UnityAds Reward
                // A positive amount is credited and saved before the popup shows; its ok callback
                // only refreshes the main view. Zero or a negative amount shows a failure message
                // instead.
                if (intData > 0)
                {
                    MainManager.Instance.AddGold(intData);
                    MainManager.Instance.WriteUserInfo(true);
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("title", TextManager.Instance.GetText(TextList.REWARD_SUCCESS));
                    param.Add("gold", intData);
                    param.Add("ok", new Consts.LambdaFunc(() =>
                    {
                        MainView rewardMainView = UIManager.Instance.GetView<MainView>();
                        if (rewardMainView != null)
                        {
                            rewardMainView.Refresh();
                        }
                    }));
                    UIManager.Instance.Show<RewardPopup>(param);
                }
                else
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("type", MessagePopupType.MP_TYPE_OK);
                    param.Add("msg", TextManager.Instance.GetText(TextList.REWARD_FAIL2));
                    param.Add("ads", true);
                    param.Add("ok", new Consts.LambdaFunc(() =>
                    {
                        MainView failMainView = UIManager.Instance.GetView<MainView>();
                        if (failMainView != null)
                        {
                            failMainView.Refresh();
                        }
                    }));
                    UIManager.Instance.Show<MessagePopup>(param);
                }
                break;
            case Consts.RECVTYPE.GAME_MATCHROOMCREATE:
                // Needs at least two strings: the nation and the name shown in the new match
                // popup.
                string matchNation1 = strData[0];
                string matchName1 = strData[1];
                Dictionary<string, object> matchParam = new Dictionary<string, object>();
                matchParam.Add("nation1", matchNation1);
                matchParam.Add("name1", matchName1);
                UIManager.Instance.Show<MultiMatchPopup>(matchParam);
                break;
            case Consts.RECVTYPE.GAME_MATCHREADY:
                Dictionary<string, object> popup_param = new Dictionary<string, object>();
                popup_param.Add("isWaiting", true);
                MultiMatchPopup view = UIManager.Instance.GetView<MultiMatchPopup>();
                if (view != null)
                {
                    view.Initialize(popup_param);
                }
                break;
            case Consts.RECVTYPE.GAME_MAPINDEX:
                SendMultiplay_MapIndex();
                break;
            case Consts.RECVTYPE.GAME_MATCHSTART:
                // Resets all multiplayer flags, then reads five strings: two nation and name pairs
                // followed by the map index.
                MainManager.Instance.multiPlaying = true;
                MainManager.Instance.multiEnemyDisconnect = false;
                MainManager.Instance.multiEnemyRematch = false;
                MainManager.Instance.multiMyRematch = false;
                string nation1 = strData[0];
                string name1 = strData[1];
                string nation2 = strData[2];
                string name2 = strData[3];
                int mapIndex = ParkUtils.ToInt(strData[4]);
                Dictionary<string, object> startParam = new Dictionary<string, object>();
                startParam.Add("nation1", nation1);
                startParam.Add("name1", name1);
                startParam.Add("nation2", nation2);
                startParam.Add("name2", name2);
                startParam.Add("mapIndex", mapIndex);
                // If the match popup is open, it is re-initialised with the start data. Otherwise
                // the game scene loads directly, with isRealMulti false only when mapIndex is -1.
                MultiMatchPopup matchPopup = UIManager.Instance.GetView<MultiMatchPopup>();
                if (matchPopup != null)
                {
                    matchPopup.Initialize(startParam);
                }
                else
                {
                    startParam.Add("isRealMulti", mapIndex != -1);
                    SceneLoader.Instance.SceneLoad(GameScene.GetScenePath(), mapIndex, GameMode.GM_MULTI, false, startParam);
                }
                break;
            case Consts.RECVTYPE.GAME_CROSSDATA:
                GameView gameView = UIManager.Instance.GetView<GameView>();
                if (gameView != null)
                {
                    gameView.RecvGhostData(strData[0]);
                }
                break;
            case Consts.RECVTYPE.GAME_REMATCH:
                // A rematch starts only once both sides have asked. If multiMyRematch is already
                // set, this message triggers GAME_START_REMATCH. The toast is sent either way.
                MainManager.Instance.multiEnemyRematch = true;
                MainManager.Instance.multiEnemyDisconnect = false;
                if (MainManager.Instance.multiMyRematch && MainManager.Instance.multiEnemyRematch)
                {
                    AdaptManager.Instance.SendGameStartRematch();
                }
                AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_REMATCH));
                break;
            case Consts.RECVTYPE.GAME_SELFDISCONNECT:
                // The toast and exit go out only for the first disconnect of a running match.
                // multiEnemyDisconnect is set true below, so a later disconnect message skips them
                // but still updates the game view and popups.
                if (MainManager.Instance.multiPlaying && !MainManager.Instance.multiEnemyDisconnect)
                {
                    AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_CONNECTLOST));
                    AdaptManager.Instance.SendGameExit();
                }                
                GameView gameView2 = UIManager.Instance.GetView<GameView>();
                if (gameView2 != null)
                {
                    gameView2.RunGameAction(GameAction.GA_SELFDISCONNECT);
                }
                MainManager.Instance.multiPlaying = false;
                MainManager.Instance.multiEnemyRematch = false;
                MainManager.Instance.multiEnemyDisconnect = true;
                if(UIManager.Instance.IsTopView(MultiMatchPopup.GetViewName()))
                {                    
                    UIManager.Instance.Hide(MultiMatchPopup.GetViewName(), true);
                }
                if(UIManager.Instance.IsTopView(GameResultPopup.GetViewName()))
                {
                    UIManager.Instance.GetView<GameResultPopup>().Refresh_Multi();
                }
                break;
            case Consts.RECVTYPE.GAME_ENEMYDISCONNECT:
                // Same flow as the self-disconnect case, differing only in the toast text and the
                // game action run.
                if (MainManager.Instance.multiPlaying && !MainManager.Instance.multiEnemyDisconnect)
                {
                    AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_LEFTROOM));
                    AdaptManager.Instance.SendGameExit();
                }
                GameView gameView3 = UIManager.Instance.GetView<GameView>();
                if (gameView3 != null)
                {
                    gameView3.RunGameAction(GameAction.GA_ENEMYDISCONNECT);
                }
                MainManager.Instance.multiPlaying = false;
                MainManager.Instance.multiEnemyRematch = false;
                MainManager.Instance.multiEnemyDisconnect = true;
                if (UIManager.Instance.IsTopView(MultiMatchPopup.GetViewName()))
                {
                    UIManager.Instance.Hide(MultiMatchPopup.GetViewName(), true);
                }
                if (UIManager.Instance.IsTopView(GameResultPopup.GetViewName()))
                {
                    UIManager.Instance.GetView<GameResultPopup>().Refresh_Multi();
                }
                break;
            case Consts.RECVTYPE.IOS_SOUND:        // AudioFocusChanged
                // A value of 0 silences background music. Any other value restores it to full or
                // silent, following the player's saved BGM setting.
                if (intData == 0)
                {
                    AudioManager.Instance.SetVolumeBGM(0f);
                }
                else
                {
                    AudioManager.Instance.SetVolumeBGM(MainManager.Instance.GetAudioBgm() ? 1f : 0f);
                }
                break;
        }   
    }
#endregion

}
