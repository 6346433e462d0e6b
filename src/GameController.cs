/*
 * Prepares an in-game scene. It clears the UI root and can rebuild the stage objects under
 * GameRoot from their prefabs. It creates a UI camera and a main camera if none exist, then opens
 * GameView with the game mode and stage 1 and caches the view, the player controller and the
 * mission root. RefreshObject snapshots each placed object's transform, and any cart or patrol-car
 * settings, as integers scaled by 10. It then destroys those objects and creates fresh prefabs
 * from Resources at the rounded values. The order matters: the rebuild runs before Player is
 * looked up, and GameView is shown before SetChild2 is called on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Passed to GameView under the "gameMode" option key.
    /// </summary>
    public GameMode gameMode;

    private PlayerController _carControl;
    private GameView _gameView;
    private GameObject _missionObject;
    /// <summary>
    /// When false, Start keeps the placed scene objects as they are and skips the
    /// snapshot-and-rebuild.
    /// </summary>
    public bool refreshObject = true;

    // Use this for initialization
    void Start () {

		GameObject uiroot = GameObject.Find("UIRoot");
        // DestroyImmediate removes the child at once, so childCount drops on each pass; a deferred
        // Destroy would leave the count unchanged and the loop would never end.
        while (uiroot.transform.childCount > 0)
        {
            DestroyImmediate(uiroot.transform.GetChild(0).gameObject);
        }

        if (refreshObject)
            RefreshObject();

        // Built only if no object named UICamera exists. It sits at (640, 360, -1000), clears only
        // depth so it does not wipe what was already drawn, and renders only the UI layer.
        if (GameObject.Find("UICamera") == null)
        {
            var uiCam = Instantiate(new GameObject());
            uiCam.name = "UICamera";
            uiCam.transform.localPosition = new Vector3(640f, 360f, -1000f);
            var tempCam = uiCam.AddComponent<Camera>();
            tempCam.clearFlags = CameraClearFlags.Depth;
            tempCam.cullingMask = 1 << LayerMask.NameToLayer("UI");
            tempCam.fieldOfView = 39.6f;
            tempCam.farClipPlane = 1200f;
        }
        // Fallback main camera at a fixed raised pose tilted 52° down, with a CameraTraking
        // component attached.
        if (GameObject.Find("MainCamera") == null)
        {
            var mainCam = Instantiate(new GameObject());
            mainCam.name = "MainCamera";
            mainCam.transform.localPosition = new Vector3(3.23f, 48f, -30.96f);
            mainCam.transform.localEulerAngles = new Vector3(52, 0, 0);
            var tempCam = mainCam.AddComponent<Camera>();
            tempCam.clearFlags = CameraClearFlags.Color;
            mainCam.AddComponent<CameraTraking>();
        }

        // View options read by GameView; from here the stage number is always 1.
        Dictionary<string, System.Object> options = new Dictionary<string, System.Object>();
        options.Add("gameMode", gameMode);
        options.Add("stageNumber", 1);

        MonoSingleton<UIManager>.Instance.Show(GameView.GetViewName(), options);

        // Fetched after Show so the view instance exists; SetChild2 is called on it at the end of
        // Start.
        _gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();
        // Looked up only after RefreshObject, which may have destroyed and re-created the Player
        // children; throws if nothing named Player exists.
        _carControl = GameObject.Find("Player").GetComponent<PlayerController>();
        // Searched by name among this controller's direct children; throws if absent.
        _missionObject = transform.Find("MissionObject").gameObject;

        _gameView.SetChild2();
    }
	
	// Update is called once per frame
	void Update () {
    }

    /// <summary>
    /// Snapshots, clears and reloads the four family groups under GameRoot. Values are stored as
    /// whole tenths, so every reload snaps positions, angles, scales and options to 0.1: x = 3.24
    /// becomes 32 and loads back as 3.2. System.Math.Round rounds halves to even, so 0.25 gives
    /// 2.5, then 2, then 0.2.
    /// </summary>
    private void RefreshObject()
    {
        //Stage 오브젝트 Write
        GameObject gameRoot = GameObject.Find("GameRoot");
        // Holds the snapshot in four lists, one per family group.
        GSE_MainClass gSE_MainClass = new GSE_MainClass();
        if (gameRoot != null)
        {
            Transform tran = gameRoot.transform;

            for (int i = 0; i < tran.childCount; i++)
            {
                List<GSE_SubClass> importList = null;
                GameObject family = tran.GetChild(i).gameObject;
                // Only children named exactly Plane, Object, Player or MissionObject are recorded;
                // any other child of GameRoot is skipped here and left in place by the reset.
                if (family.name.CompareTo("Plane") == 0)
                    importList = gSE_MainClass.InGamePlane;
                if (family.name.CompareTo("Object") == 0)
                    importList = gSE_MainClass.InGameObject;
                if (family.name.CompareTo("Player") == 0)
                    importList = gSE_MainClass.InGamePlayer;
                if (family.name.CompareTo("MissionObject") == 0)
                    importList = gSE_MainClass.InGameMissionObject;

                if (importList != null)
                {
                    for (int j = 0; j < family.transform.childCount; j++)
                    {
                        Transform child = family.transform.GetChild(j);
                        GSE_SubClass objectInfo = new GSE_SubClass();
                        objectInfo.Name = child.name;
                        // Every player is saved as PlayerCar, so it reloads from
                        // Prefabs/Ingame/Player/PlayerCar whatever its name in the scene.
                        if (importList == gSE_MainClass.InGamePlayer)
                            objectInfo.Name = "PlayerCar";
                        // Transform layout, read back by index on load: 0–2 local position, 3–5
                        // local Euler angles, 6–8 local scale.
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localPosition.x * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localPosition.y * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localPosition.z * 10, 0));
                        // Euler angles come back in the range 0–360, so -10° is stored as 3500 and
                        // loads as 350°, which is the same rotation.
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localRotation.eulerAngles.x * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localRotation.eulerAngles.y * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localRotation.eulerAngles.z * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localScale.x * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localScale.y * 10, 0));
                        objectInfo.Transform.Add((int)System.Math.Round(child.transform.localScale.z * 10, 0));
                        // Option layout is moveVelo, waitTime, distance; an object with neither
                        // component gets an empty Option list.
                        if (child.GetComponent<CartObject>() != null)
                        {
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<CartObject>()._moveVelo * 10, 0));
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<CartObject>()._waitTime * 10, 0));
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<CartObject>()._distance * 10, 0));
                        }
                        if (child.GetComponent<PatrolCarObject>() != null)
                        {
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<PatrolCarObject>()._moveVelo * 10, 0));
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<PatrolCarObject>()._waitTime * 10, 0));
                            objectInfo.Option.Add((int)System.Math.Round(child.GetComponent<PatrolCarObject>()._distance * 10, 0));
                        }
                        // Records are added in sibling order, and the load loops create objects in
                        // that same order.
                        importList.Add(objectInfo);
                    }
                }
            }
        }
        //오브젝트 Write 끗

        //오브젝트 리셋
        List<string> familyName = new List<string>();
        // Clears each group's children but keeps the group objects, which act as parents for the
        // reload. Unlike the snapshot step, this assumes GameRoot was found.
        familyName.Add("Object");
        familyName.Add("Plane");
        familyName.Add("Player");
        familyName.Add("MissionObject");
        for (int i = 0; i < familyName.Count; i++)
        {
            Transform father = gameRoot.transform.Find(familyName[i]);
            if (father != null)
            {
                // Immediate destruction keeps childCount falling so the while loop ends.
                while (father.childCount > 0)
                    DestroyImmediate(father.GetChild(0).gameObject);
            }
        }

        //오브젝트 Load
        for (int i = 0; i < gSE_MainClass.InGamePlane.Count; i++)
        {
            // Plane records load first, then Player, Object and MissionObject; the four loops
            // differ only in the list they read and the folder name.
            GSE_SubClass objectInfo = gSE_MainClass.InGamePlane[i];
            string type = "Plane";
            string name = objectInfo.Name;
            // The prefab name is the text before the first space: "Tree (1)" loads
            // Prefabs/Ingame/Plane/Tree, but the instance keeps the full name "Tree (1)". A
            // missing prefab makes Resources.Load return null and Instantiate throw.
            string pureName = objectInfo.Name.Split(' ')[0];
            GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + type + "/" + pureName), gameRoot.transform.Find(type));
            temp.name = name;
            // Dividing by 10 turns the stored tenths back into units: 32 becomes 3.2.
            temp.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10;
            temp.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10;
            temp.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10;
            // Reads Option[0..2], so a record needs three options whenever the new instance has
            // CartObject or PatrolCarObject; the snapshot supplies them when the scene object
            // carried the same component.
            if (temp.GetComponent<CartObject>() != null)
            {
                temp.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10f;
            }
            if (temp.GetComponent<PatrolCarObject>() != null)
            {
                temp.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10f;
            }
        }
        for (int i = 0; i < gSE_MainClass.InGamePlayer.Count; i++)
        {
            GSE_SubClass objectInfo = gSE_MainClass.InGamePlayer[i];
            string type = "Player";
            string name = objectInfo.Name;
            string pureName = objectInfo.Name.Split(' ')[0];
            // PlayerCar instances are parented under GameRoot/Player.
            GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + type + "/" + pureName), gameRoot.transform.Find(type));
            temp.name = name;
            temp.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10;
            temp.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10;
            temp.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10;
            if (temp.GetComponent<CartObject>() != null)
            {
                temp.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10f;
            }
            if (temp.GetComponent<PatrolCarObject>() != null)
            {
                temp.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10f;
            }
        }

        for (int i = 0; i < gSE_MainClass.InGameObject.Count; i++)
        {
            GSE_SubClass objectInfo = gSE_MainClass.InGameObject[i];
            string type = "Object";
            string name = objectInfo.Name;
            string pureName = objectInfo.Name.Split(' ')[0];
            GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + type + "/" + pureName), gameRoot.transform.Find(type));
            temp.name = name;
            temp.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10;
            temp.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10;
            temp.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10;
            if (temp.GetComponent<CartObject>() != null)
            {
                temp.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10f;
            }
            if (temp.GetComponent<PatrolCarObject>() != null)
            {
                temp.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10f;
            }
        }

        // Mission objects load last, under GameRoot/MissionObject.
        for (int i = 0; i < gSE_MainClass.InGameMissionObject.Count; i++)
        {
            GSE_SubClass objectInfo = gSE_MainClass.InGameMissionObject[i];
            string type = "MissionObject";
            string name = objectInfo.Name;
            string pureName = objectInfo.Name.Split(' ')[0];
            GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + type + "/" + pureName), gameRoot.transform.Find(type));
            temp.name = name;
            temp.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10;
            temp.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10;
            temp.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10;
            if (temp.GetComponent<CartObject>() != null)
            {
                temp.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10f;
            }
            if (temp.GetComponent<PatrolCarObject>() != null)
            {
                temp.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10f;
                temp.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10f;
                temp.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10f;
            }
        }
    }
}
