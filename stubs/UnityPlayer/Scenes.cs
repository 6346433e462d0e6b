// Stand-in for the project's scene files: each scene is built in code, with only its script object and what its
// serialized fields point at.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static bool Build(string path)
    {
        switch (path)
        {
            case "Scene/Intro":
                new GameObject("IntroScene").AddComponent<IntroScene>();
                return true;
            case "Scene/Main":
                new GameObject("MainScene").AddComponent<MainScene>();
                return true;
            case "Scene/Game":
                BuildGame();
                return true;
            case "Scene/LevelTest":
                BuildLevelTest();
                return true;
            case "GameScene/AgreeScene/AgreeScene":
                BuildAgree();
                return true;
            case "GameScene/GdprManager/GdprScene":
                BuildGdpr();
                return true;
        }
        return false;
    }

    static void BuildGame()
    {
        GameObject root = new GameObject("GameRoot");
        GameScene scene = new GameObject("GameScene").AddComponent<GameScene>();
        scene.Plane = Child(root, "Plane");
        scene.Object = Child(root, "Object");
        scene.MissionObject = Child(root, "MissionObject");
        scene.Player = Child(root, "Player");
        Cameras();
    }

    /// <summary>
    /// A laid-out level as the editor holds it. GameController rebuilds the placed objects and makes UICamera and
    /// MainCamera; the view's camera control finds MainCameraTarget, which it does not make.
    /// </summary>
    static void BuildLevelTest()
    {
        GameObject root = new GameObject("GameRoot");
        root.AddComponent<GameController>().gameMode = GameMode.GM_STAGE;
        GameObject Place(string group, string prefab, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            Transform parent = root.transform.Find(group) ?? Child(root, group).transform;
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + group + "/" + prefab), parent);
            go.name = prefab;
            go.transform.localPosition = position;
            go.transform.localEulerAngles = rotation;
            go.transform.localScale = scale;
            return go;
        }
        Place("Plane", "Ground", Vector3.zero, Vector3.zero, new Vector3(5f, 1f, 5f));
        CartObject cart = Place("Object", "Cart", new Vector3(6.5f, 0f, -2.5f), new Vector3(0f, 90f, 0f), Vector3.one).GetComponent<CartObject>();
        cart._moveVelo = 2.5f;
        cart._waitTime = 1.5f;
        cart._distance = 6f;
        Place("Player", "PlayerCar", new Vector3(0f, 0f, -9f), Vector3.zero, Vector3.one);
        Place("MissionObject", "Spot", new Vector3(0f, 0f, 9f), Vector3.zero, Vector3.one);
        GameObject mainCamera = new GameObject("MainCameraTarget");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraTraking>();
        UIRoot();
    }

    /// <summary>The UI camera and the main camera that follows the car.</summary>
    public static void Cameras()
    {
        GameObject uiCamera = new GameObject("UICamera");
        uiCamera.transform.position = new Vector3(640f, 360f, -1000f);
        uiCamera.AddComponent<Camera>().fieldOfView = 39.6f;
        GameObject mainCamera = new GameObject("MainCameraTarget");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraTraking>();
    }

    static void BuildAgree()
    {
        GameObject canvas = UIRoot();
        GameObject view = Child(canvas, "AgreeScene");
        view.SetActive(false);
        AgreeScene scene = view.AddComponent<AgreeScene>();
        Image use = Child(view, "imgAgreeUse").AddComponent<Image>();
        Image info = Child(view, "imgAgreeInfo").AddComponent<Image>();
        use.enabled = false;
        info.enabled = false;
        Set(scene, "_imgAgreeUse", use);
        Set(scene, "_imgAgreeInfo", info);
        Wire(Child(view, "btnAgreeUse"), scene, "agreeUse");
        Wire(Child(view, "btnAgreeInfo"), scene, "agreeInfo");
        view.SetActive(true);
    }

    static void BuildGdpr()
    {
        GameObject canvas = UIRoot();
        GameObject view = Child(canvas, "GdprScene");
        view.SetActive(false);
        GdprScene scene = view.AddComponent<GdprScene>();
        Set(scene, "_closeBtn", Child(view, "btnClose"));
        GameObject loading = Child(view, "pnlLoading");
        loading.SetActive(false);
        Set(scene, "_loadingPanel", loading);
        Set(scene, "_loadingIndicator", Child(loading, "imgIndicator"));
        Wire(Child(view, "btnAgree"), scene, "setAgree");
        Wire(Child(view, "btnDisagree"), scene, "setDisagree");
        Wire(Child(view, "btnDetail"), scene, "viewDetail");
        view.SetActive(true);
    }

    public static GameObject UIRoot()
    {
        GameObject canvas = new GameObject("UIRoot", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
        canvas.transform.position = new Vector3(640, 360, 0);
        return canvas;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Set(Component target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>A button whose onClick holds the inspector's call to the scene script.</summary>
    static void Wire(GameObject go, MonoBehaviour target, string method)
    {
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddPersistentCall(target, method, null, false);
    }
}
