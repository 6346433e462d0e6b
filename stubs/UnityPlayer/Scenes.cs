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
