/*
 * Builds a stage under the scene's GameRoot object as a coroutine. It freezes time, clears popups,
 * opens the game view and a loading popup, then empties or creates the Object, Plane, Player,
 * MissionObject and Deco containers and fills them. Challenge mode parses one JSON map and
 * instantiates each listed prefab with position, angles and scale stored as tenths, spreading the
 * work over frames with a budget that adapts to frame time. It then adds wall and corner
 * decorations worked out from the ground tiles' grid neighbours. Other modes instantiate one level
 * prefab chosen by stage number, and SetGameRootMode must run after the mode is chosen because it
 * reads the static IsChallenge flag.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour hosting the stage loader; SetStage returns an IEnumerator, so its yields only take
/// effect when it is run through StartCoroutine.
/// </summary>
public class GameScene : MonoBehaviour
{
    /// <summary>
    /// Static so the scene path can be read without an instance of the component.
    /// </summary>
    public static string GetScenePath() { return "Scene/Game"; }

    /// <summary>
    /// Static, so the mode picked by the most recent SetStage is shared by every instance;
    /// SetGameRootMode reads it to decide what to show.
    /// </summary>
    public static bool IsChallenge = false;

    /// <summary>
    /// Set by SetStage from UIManager.Show; SetChild2 is called on it once loading ends.
    /// </summary>
    GameView _view;
    /// <summary>
    /// These four are assigned in the Inspector and are only switched on or off by SetGameRootMode,
    /// active in challenge mode and inactive otherwise.
    /// </summary>
    public GameObject Plane;
    public GameObject Object;
    public GameObject MissionObject;

    public GameObject Player;

    void Start()
    {
        // Runs backwards because DestroyImmediate removes each child at once, which lowers
        // childCount and would shift the indices of later children.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
    void Update()
    {
    }

    void GenLevel()
    {
        GameObject obj = Resources.Load("car") as GameObject;
        GameObject test = Instantiate(obj);
    }

    /// <summary>
    /// Loads stage stageNumber for mode gm, and option supplies extra view parameters. The loading
    /// popup stays up until the final steps, so callers see it for as long as the yields spread the
    /// work over frames.
    /// </summary>
    public IEnumerator SetStage(GameMode gm, int stageNumber, Dictionary<string, object> option = null)
    {
        // Frame budget shared by all four spawn loops. A loop yields once the count, read before
        // incrementing, exceeds the max: with count 0 and max 1 the first three objects pass, the
        // third trips the check, the count resets and one frame passes.
        int prefabLoadCount = 0;
        int prefabLoadCountMax = 1;

        //시간을 멈춘다.
        Time.timeScale = 0f;
        //UIManager를 이용하여, 씬전환 시에 팝업창들이 자동으로 사라지게 해준다.
        MonoSingleton<UIManager>.Instance.Cleanse();
        // Parameters handed to GameView; option is copied so the caller's dictionary is not
        // modified by the two Adds below.
        Dictionary<string, object> dic;
        if (option != null)
        {
            dic = new Dictionary<string, object>(option);
        }
        else
        {
            dic = new Dictionary<string, object>();
        }
        // Dictionary.Add throws if option already holds a "gameMode" or "stageNumber" key, so
        // callers must not pass either.
        dic.Add("gameMode", gm);
        dic.Add("stageNumber", stageNumber);
        _view = MonoSingleton<UIManager>.Instance.Show<GameView>(dic);

        // Kept so it can be hidden by its view name once the stage is built.
        LoadingPopup popup = MonoSingleton<UIManager>.Instance.Show<LoadingPopup>();

        GameObject root = GameObject.Find("GameRoot");

        // Without GameRoot the coroutine ends here, before the popup is hidden and before
        // IsChallenge or the root objects are updated.
        if (root == null)
        {
            Debug.Log("Cannot Find GameRoot!");
            yield break;
        }

        // The five containers every spawned object is parented to; the spawn code finds them by
        // these exact names.
        List<string> subRootNames = new List<string>();
        subRootNames.Add("Object");
        subRootNames.Add("Plane");
        subRootNames.Add("Player");
        subRootNames.Add("MissionObject");
        subRootNames.Add("Deco");

        for (int i = 0; i < subRootNames.Count; i++)
        {
            Transform subRoot = root.transform.Find(subRootNames[i]);
            if (subRoot != null)
            {
                // Always takes child 0; this loop only terminates because DestroyImmediate
                // detaches the child at once, whereas a deferred Destroy would leave childCount
                // unchanged.
                while (subRoot.childCount > 0)
                {
                    DestroyImmediate(subRoot.GetChild(0).gameObject);
                }
            }
            else
            {
                // A missing container is created empty under GameRoot, and passing false to
                // SetParent keeps its local position at the root's origin.
                GameObject go = new GameObject();
                go.transform.SetParent(root.transform, false);
                go.name = subRootNames[i];
            }
        }

        Vector3 transOffset = new Vector3(0, 0, 0) * 30;

        // Challenge maps are built piece by piece from JSON data instead of from a single level
        // prefab.
        if (gm == GameMode.GM_CHALLENGE)
        {
            GSE_MainClass mapData = null;
            // The same challenge map file is loaded for every stageNumber; stageNumber is only
            // used below for coin state.
            string path = "Json/mapData/challenge";

            TextAsset textAsset = Resources.Load<TextAsset>(path);

            string tmpStr = textAsset.text;

            // With empty text nothing is spawned, yet IsChallenge is still set true further down.
            if (!string.IsNullOrEmpty(tmpStr))
            {
                // Grid cells holding a tile named exactly "Ground", collected for the decoration
                // passes after all spawning.
                List<Vector3Int> groundList = new List<Vector3Int>();

                mapData = JsonUtility.FromJson<GSE_MainClass>(tmpStr);
                // Each of the four lists follows the same steps: prefab lookup by name, transform
                // from tenths, mover options, then the frame-budget check.
                for (int i = 0; i < mapData.InGamePlane.Count; i++)
                {
                    GSE_SubClass objectInfo = mapData.InGamePlane[i];
                    string subPath = "Plane";
                    string originName = objectInfo.Name;
                    // The prefab name is the text before the first space, so an entry named
                    // "Ground (2)" loads the "Ground" prefab but keeps its full name.
                    string name = objectInfo.Name.Split(' ')[0];
                    // The path is Prefabs/Ingame/ plus the container name plus the prefab name,
                    // and the copy is parented to the container of the same name.
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.name = originName;
                    // Transform holds nine values, position 0–2, Euler angles 3–5 and scale 6–8,
                    // all divided by ten, so a stored 300 becomes 30 units.
                    tmpObject.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10.0f;
                    tmpObject.transform.localPosition += transOffset;
                    tmpObject.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10.0f;
                    tmpObject.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10.0f;
                    // The comparison uses the full original name, so a suffixed copy such as
                    // "Ground (2)" is not added to groundList.
                    if (tmpObject.name == "Ground")
                    {
                        // World position is cast to int, truncating toward zero, so the decoration
                        // passes can match cells by exact equality.
                        groundList.Add(new Vector3Int((int)tmpObject.transform.position.x, (int)tmpObject.transform.position.y, (int)tmpObject.transform.position.z));
                    }
                    // Option 0, 1 and 2 feed speed, wait time and distance, each divided by ten,
                    // the same as the transform values.
                    if (tmpObject.GetComponent<CartObject>() != null)
                    {
                        tmpObject.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (tmpObject.GetComponent<PatrolCarObject>() != null)
                    {
                        tmpObject.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    // The count is reset and a frame yielded only after max + 2 spawns, because of
                    // the post-increment.
                    if (prefabLoadCount++ > prefabLoadCountMax)
                    {
                        prefabLoadCount = 0;
                        // Unscaled time is needed because timeScale is 0 here; a frame longer than
                        // 1/60 s shrinks the batch, and a faster frame lets it grow by one.
                        if (Time.unscaledDeltaTime > 1.0f / 60.0f)
                        {
                            // Decrements first, then clamps, so the budget never drops below 1:
                            // from max 1 it goes to 0 and back up to 1.
                            prefabLoadCountMax = Mathf.Max(1, --prefabLoadCountMax);
                        }
                        else
                        {
                            prefabLoadCountMax++;
                        }
                        // yield return null is not affected by timeScale 0, so the coroutine still
                        // resumes on the next frame.
                        yield return null;
                    }
                }

                // Same steps for the Player list, without ground tracking.
                for (int i = 0; i < mapData.InGamePlayer.Count; i++)
                {
                    GSE_SubClass objectInfo = mapData.InGamePlayer[i];
                    string subPath = "Player";
                    string originName = objectInfo.Name;
                    string name = objectInfo.Name.Split(' ')[0];
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.name = originName;
                    tmpObject.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10.0f;
                    tmpObject.transform.localPosition += transOffset;
                    tmpObject.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10.0f;
                    tmpObject.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10.0f;
                    if (tmpObject.GetComponent<CartObject>() != null)
                    {
                        tmpObject.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (tmpObject.GetComponent<PatrolCarObject>() != null)
                    {
                        tmpObject.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (prefabLoadCount++ > prefabLoadCountMax)
                    {
                        prefabLoadCount = 0;
                        if (Time.unscaledDeltaTime > 1.0f / 60.0f)
                        {
                            prefabLoadCountMax = Mathf.Max(1, --prefabLoadCountMax);
                        }
                        else
                        {
                            prefabLoadCountMax++;
                        }
                        yield return null;
                    }
                }

                // Coins are numbered in the order they appear in InGameObject, so reordering the
                // JSON changes which saved coin state each coin reads.
                int itemCoinIndex = 0;
                for (int i = 0; i < mapData.InGameObject.Count; i++)
                {
                    GSE_SubClass objectInfo = mapData.InGameObject[i];
                    string subPath = "Object";
                    string originName = objectInfo.Name;
                    string name = objectInfo.Name.Split(' ')[0];
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.name = originName;
                    tmpObject.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10.0f;
                    tmpObject.transform.localPosition += transOffset;
                    tmpObject.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10.0f;
                    tmpObject.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10.0f;
                    if (tmpObject.GetComponent<ItemObject>() != null)
                    {
                        ItemObject itemObject = tmpObject.GetComponent<ItemObject>();
                        if (tmpObject.GetComponent<ItemObject>().type == ItemObject.ItemType.coin)
                        {
                            itemObject.itemIndex = itemCoinIndex++;
                            // A coin stays active only if MainManager reports it as still
                            // remaining for this stage and index.
                            itemObject.gameObject.SetActive(MonoSingleton<MainManager>.Instance.GetStageCoinIsRemain(stageNumber, itemObject.itemIndex));
                        }
                    }
                    if (tmpObject.GetComponent<CartObject>() != null)
                    {
                        tmpObject.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (tmpObject.GetComponent<PatrolCarObject>() != null)
                    {
                        tmpObject.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (prefabLoadCount++ > prefabLoadCountMax)
                    {
                        prefabLoadCount = 0;
                        if (Time.unscaledDeltaTime > 1.0f / 60.0f)
                        {
                            prefabLoadCountMax = Mathf.Max(1, --prefabLoadCountMax);
                        }
                        else
                        {
                            prefabLoadCountMax++;
                        }
                        yield return null;
                    }
                }

                // Same steps for the MissionObject list, without coin or ground handling.
                for (int i = 0; i < mapData.InGameMissionObject.Count; i++)
                {
                    GSE_SubClass objectInfo = mapData.InGameMissionObject[i];
                    string subPath = "MissionObject";
                    string originName = objectInfo.Name;
                    string name = objectInfo.Name.Split(' ')[0];
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.name = originName;
                    tmpObject.transform.localPosition = new Vector3(objectInfo.Transform[0], objectInfo.Transform[1], objectInfo.Transform[2]) / 10.0f;
                    tmpObject.transform.localPosition += transOffset;
                    tmpObject.transform.localEulerAngles = new Vector3(objectInfo.Transform[3], objectInfo.Transform[4], objectInfo.Transform[5]) / 10.0f;
                    tmpObject.transform.localScale = new Vector3(objectInfo.Transform[6], objectInfo.Transform[7], objectInfo.Transform[8]) / 10.0f;
                    if (tmpObject.GetComponent<CartObject>() != null)
                    {
                        tmpObject.GetComponent<CartObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<CartObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<CartObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (tmpObject.GetComponent<PatrolCarObject>() != null)
                    {
                        tmpObject.GetComponent<PatrolCarObject>()._moveVelo = objectInfo.Option[0] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._waitTime = objectInfo.Option[1] / 10;
                        tmpObject.GetComponent<PatrolCarObject>()._distance = objectInfo.Option[2] / 10;
                    }
                    if (prefabLoadCount++ > prefabLoadCountMax)
                    {
                        prefabLoadCount = 0;
                        if (Time.unscaledDeltaTime > 1.0f / 60.0f)
                        {
                            prefabLoadCountMax = Mathf.Max(1, --prefabLoadCountMax);
                        }
                        else
                        {
                            prefabLoadCountMax++;
                        }
                        yield return null;
                    }
                }

                // Corner cells are empty cells filled in, edge cells border ground orthogonally,
                // and node cells touch ground only diagonally; each dictionary maps a cell to a
                // count or bitmask.
                Dictionary<Vector3Int, int> groundCornerList = new Dictionary<Vector3Int, int>();
                Dictionary<Vector3Int, int> groundEdgeList = new Dictionary<Vector3Int, int>();
                Dictionary<Vector3Int, int> groundNodeList = new Dictionary<Vector3Int, int>();

                for (int i = 0; i < groundList.Count; i++)
                {
                    // The grid step is 30 units on x and z; directions in order are +z, +x, -z and
                    // -x.
                    for (int k = 0; k < 4; k++)
                    {
                        List<Vector3Int> targetList = new List<Vector3Int>() { new Vector3Int(0, 0, 30), new Vector3Int(30, 0, 0), new Vector3Int(0, 0, -30), new Vector3Int(-30, 0, 0) };
                        Vector3Int targetPos = groundList[i] + targetList[k];

                        // FindIndex is a linear scan, so each pass costs time that grows with the
                        // square of the ground cell count.
                        if (groundList.FindIndex(data => data.Equals(targetPos)) < 0)
                        {
                            if (groundEdgeList.ContainsKey(targetPos))
                            {
                                // After this loop each empty cell's value is the number of
                                // orthogonal neighbours that are ground, from 1 to 4.
                                groundEdgeList[targetPos]++;
                            }
                            else
                            {
                                groundEdgeList.Add(targetPos, 1);
                            }
                        }
                    }
                }

                foreach (var item in groundEdgeList)
                {
                    // An empty cell with ground on three or four sides becomes a corner; for
                    // example, ground at +x, -x and +z gives a count of 3.
                    if (item.Value >= 3)
                    {
                        groundCornerList.Add(item.Key, item.Value);
                        // Filled corners count as ground in the next two passes, so cells beside
                        // them get walls; adding to the list is allowed here because the loop
                        // enumerates the dictionary, not the list.
                        groundList.Add(item.Key);
                    }
                }

                // Reused for the second pass, where values are bitmasks instead of counts.
                groundEdgeList.Clear();
                for (int i = 0; i < groundList.Count; i++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        List<Vector3Int> targetList = new List<Vector3Int>() { new Vector3Int(0, 0, 30), new Vector3Int(30, 0, 0), new Vector3Int(0, 0, -30), new Vector3Int(-30, 0, 0) };
                        Vector3Int targetPos = groundList[i] + targetList[k];
                        if (groundList.FindIndex(data => data.Equals(targetPos)) < 0 && !groundCornerList.ContainsKey(targetPos))
                        {
                            if (groundEdgeList.ContainsKey(targetPos))
                            {
                                // Bit k is set when the cell lies in direction k from a ground
                                // tile, and each direction can contribute only once, so the value
                                // stays between 1 and 15. For example, a cell at +x of ground gets
                                // 2, and one that is also at +z of another tile gets 3.
                                groundEdgeList[targetPos] += 1 << k;
                            }
                            else
                            {
                                groundEdgeList.Add(targetPos, 1 << k);
                            }
                        }
                    }
                }

                // Third pass over diagonal neighbours, in order -x+z, +x+z, +x-z and -x-z.
                for (int i = 0; i < groundList.Count; i++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        List<Vector3Int> targetList = new List<Vector3Int>() { new Vector3Int(-30, 0, 30), new Vector3Int(30, 0, 30), new Vector3Int(30, 0, -30), new Vector3Int(-30, 0, -30) };
                        Vector3Int targetPos = groundList[i] + targetList[k];

                        // Only cells touching ground purely diagonally become nodes, for example a
                        // cell at (-30, 0, 30) from a tile gets mask 1.
                        if (groundList.FindIndex(data => data.Equals(targetPos)) < 0 && !groundCornerList.ContainsKey(targetPos) && !groundEdgeList.ContainsKey(targetPos))
                        {
                            if (groundNodeList.ContainsKey(targetPos))
                            {
                                groundNodeList[targetPos] += 1 << k;
                            }
                            else
                            {
                                groundNodeList.Add(targetPos, 1 << k);
                            }
                        }
                    }
                }

                // Each filled corner gets a deco_3 piece at its world position with default
                // rotation.
                foreach (var item in groundCornerList)
                {
                    string subPath = "Deco";
                    string name = "deco_3";
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.transform.position = item.Key;
                }

                // Indexed by the edge bitmask, each entry giving a prefab and a Y rotation in
                // degrees; mask 2 gives deco_1 at 90 and mask 3 gives deco_2 at 270.
                List<KeyValuePair<string, int>> wallConditionList = new List<KeyValuePair<string, int>>();
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b0000
                wallConditionList.Add(new KeyValuePair<string, int>("deco_1", 0)); //0b0001
                wallConditionList.Add(new KeyValuePair<string, int>("deco_1", 90)); //0b0010
                wallConditionList.Add(new KeyValuePair<string, int>("deco_2", 270)); //0b0011
                wallConditionList.Add(new KeyValuePair<string, int>("deco_1", 180)); //0b0100
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b0101
                wallConditionList.Add(new KeyValuePair<string, int>("deco_2", 0)); //0b0110
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b0111
                wallConditionList.Add(new KeyValuePair<string, int>("deco_1", 270)); //0b1000
                wallConditionList.Add(new KeyValuePair<string, int>("deco_2", 180)); //0b1001
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b1010
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b1011
                wallConditionList.Add(new KeyValuePair<string, int>("deco_2", 90)); //0b1100
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b1101
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b1110
                wallConditionList.Add(new KeyValuePair<string, int>("deco_3", 0)); //0b1111

                foreach (var item in groundEdgeList)
                {
                    string subPath = "Deco";
                    // Masks are always 1 to 15, so the lookup stays inside the sixteen-entry
                    // table.
                    string name = wallConditionList[item.Value].Key;
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    // Positions are set in world space, unlike the spawned objects, which use
                    // local positions.
                    tmpObject.transform.position = item.Key;
                    tmpObject.transform.eulerAngles = new Vector3(0, wallConditionList[item.Value].Value, 0);

                }

                // Same lookup for diagonal-only cells: mask 1 gives deco_side1 at 270 and any mask
                // with two or more bits gives deco_side2 at 0.
                wallConditionList = new List<KeyValuePair<string, int>>();
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b0000
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side1", 270)); //0b0001
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side1", 0)); //0b0010
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b0011
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side1", 90)); //0b0100
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b0101
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b0110
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b0111
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side1", 180)); //0b1000
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1001
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1010
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1011
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1100
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1101
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1110
                wallConditionList.Add(new KeyValuePair<string, int>("deco_side2", 0)); //0b1111

                foreach (var item in groundNodeList)
                {
                    string subPath = "Deco";
                    string name = wallConditionList[item.Value].Key;
                    GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + subPath + "/" + name), root.transform.Find(subPath));
                    tmpObject.transform.position = item.Key;
                    tmpObject.transform.eulerAngles = new Vector3(0, wallConditionList[item.Value].Value, 0);
                }
            }

            // Set only after all challenge spawning, even when the map text was empty.
            IsChallenge = true;
        }
        else
        {
            // Non-challenge stages use one prefab per stage, so stage 3 loads Levels/level3 under
            // GameRoot itself rather than under a container.
            string fileName = "level" + stageNumber;
            GameObject tmpObject = Instantiate(Resources.Load<GameObject>("Levels/" + fileName), root.transform);
            // The transform is reset so the level sits at GameRoot's origin whatever the prefab
            // stores.
            tmpObject.transform.localPosition = Vector3.zero;
            tmpObject.transform.localEulerAngles = Vector3.zero;
            tmpObject.transform.localScale = Vector3.one;

            Debug.Log("pass@@@@@@@@@@@@@@@@@@+    " + fileName);

            IsChallenge = false;
        }


        // Must come after IsChallenge is set above, since it reads that flag.
        SetGameRootMode();

        _view.SetChild2();
        // Hides the loading popup only after every yield has finished; Time.timeScale is still 0
        // at this point.
        MonoSingleton<UIManager>.Instance.Hide(popup._viewName, false);


        yield return null;
    }

    /// <summary>
    /// Shows the four Inspector-assigned objects in challenge mode and hides them otherwise, going
    /// only by the static IsChallenge flag.
    /// </summary>
    public void SetGameRootMode()
    {
        if (IsChallenge)
        {
            Plane.SetActive(true);
            Object.SetActive(true);
            MissionObject.SetActive(true);
            Player.SetActive(true);
        }
        else
        {
            Plane.SetActive(false);
            Object.SetActive(false);
            MissionObject.SetActive(false);
            Player.SetActive(false);
        }
    }
}
