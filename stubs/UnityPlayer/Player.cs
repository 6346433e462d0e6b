// Stand-in for the Unity player: starts the first scene, runs frames, feeds typed commands (pointer, keys, platform
// messages) to the game and prints what is shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    public static string FirstScene = IntroScene.GetScenePath();

    public void Start(string scene = null)
    {
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
        AndroidJavaObject.RequestName = n => ((Consts.SENDTYPE)n).ToString();
        Engine.LoadScene(scene ?? FirstScene);
        Engine.Step();
    }

    /// <summary>Runs one command line; returns false once the game has quit or on "quit".</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return !Engine.QuitRequested;
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Pointer(words, 2, target =>
                {
                    // The target is named by its hierarchy path and its handlers are called
                    // directly with a zero position; in Unity a press reaches objects through the
                    // EventSystem's raycast at a screen position.
                    PointerEventData data = Engine.Pointer(target, Vector2.zero);
                    Engine.Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    Engine.Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                    if (!Engine.Send<IPointerClickHandler>(target, h => h.OnPointerClick(data))) Engine.Print("nothing to tap at " + words[1]);
                });
                break;
            case "down":
                Pointer(words, 2, target => Engine.Send<IPointerDownHandler>(target, h => h.OnPointerDown(Engine.Pointer(target, Offset(words)))));
                break;
            case "drag":
                Pointer(words, 4, target => Engine.Send<IDragHandler>(target, h => h.OnDrag(Engine.Pointer(target, Offset(words)))));
                break;
            case "up":
                Pointer(words, 2, target => Engine.Send<IPointerUpHandler>(target, h => h.OnPointerUp(Engine.Pointer(target, Offset(words)))));
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Engine.Step();
                break;
            case "msg":
                Message(words);
                break;
            case "screen":
                Engine.Print(Screen());
                break;
            case "quit":
                return false;
            default:
                Engine.Print("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    static Vector2 Offset(string[] words)
    {
        if (words.Length < 4) return Vector2.zero;
        return new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
    }

    static void Pointer(string[] words, int count, Action<GameObject> send)
    {
        GameObject target = words.Length >= count ? GameObject.Find(words[1]) : null;
        if (target == null)
        {
            Engine.Print("not shown: " + (words.Length > 1 ? words[1] : "(no path)"));
            return;
        }
        send(target);
        Engine.Step();
    }

    /// <summary>What the Android side says on its own. A purchase is never delivered from here: unpaid.</summary>
    static void Message(string[] words)
    {
        if (words.Length < 4)
        {
            Engine.Print("usage: msg <object> <method> <argument>");
            return;
        }
        string arg = string.Join(" ", words.Skip(3));
        if (words[1] == "AdaptManager" && arg.Split('|')[0] == ((int)Consts.RECVTYPE.INAPP_PURCHASE).ToString())
        {
            Engine.Print("refused: purchases are not delivered here (unpaid)");
            return;
        }
        Engine.SendMessage(words[1], words[2], arg);
        Engine.Step();
    }

    /// <summary>The active UI under UIRoot: each view, its texts, and its buttons and toggles with their state.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameObject root = GameObject.Find("UIRoot");
        if (root == null) return "(no UI)";
        foreach (Transform view in root.transform)
        {
            if (!view.gameObject.activeInHierarchy) continue;
            sb.AppendLine("[" + view.name + "]");
            Describe(view, view.name, sb);
        }
        return sb.ToString().TrimEnd();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            string p = path + "/" + child.name;
            List<string> parts = new List<string>();
            Text text = child.GetComponent<Text>();
            if (text != null && text.enabled) parts.Add("\"" + text.text + "\"");
            Button button = child.GetComponent<Button>();
            if (button != null) parts.Add(button.interactable ? "[button]" : "[button, not interactable]");
            Toggle toggle = child.GetComponent<Toggle>();
            if (toggle != null) parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if (parts.Count > 0) sb.AppendLine("  " + p + " " + string.Join(" ", parts));
            Describe(child, p, sb);
        }
    }
}
