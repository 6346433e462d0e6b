using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the save files in Application.persistentDataPath, as JSON through JsonUtility,
/// and reads the recorded runs that ship in Resources.
/// </summary>
public class FileManager : MonoSingleton<FileManager>
{
    private const string UUID_FILE = "uuid.txt";
    private const string USERINFO_FILE = "UserInfo.json";
    private const string HARDINFO_FILE = "HardWareInfo.json";
    private const string RECORD_FOLDER = "recordData";

    private string GetPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    // UUID: empty when none was written yet.
    public string ReadUUID()
    {
        string path = GetPath(UUID_FILE);
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        return File.ReadAllText(path).Trim();
    }

    public void WriteUUID(string uuid)
    {
        File.WriteAllText(GetPath(UUID_FILE), uuid);
    }

    /// <summary>
    /// The saved progress, or a new player's, saved at once, when there is no save (isFirstTime is
    /// then true).
    /// </summary>
    public Consts.UserInfo ReadUserInfo(ref bool isFirstTime)
    {
        string path = GetPath(USERINFO_FILE);
        if (!File.Exists(path))
        {
            isFirstTime = true;
            Consts.UserInfo userInfo = new Consts.UserInfo();
            WriteUserInfo(userInfo);
            return userInfo;
        }
        isFirstTime = false;
        return JsonUtility.FromJson<Consts.UserInfo>(File.ReadAllText(path));
    }

    // Each write raises saveCount, so the newer of two saves has the higher count.
    public void WriteUserInfo(Consts.UserInfo userInfo)
    {
        userInfo.saveCount++;
        File.WriteAllText(GetPath(USERINFO_FILE), JsonUtility.ToJson(userInfo));
    }

    public Consts.HardWareInfo ReadHardInfo()
    {
        string path = GetPath(HARDINFO_FILE);
        if (!File.Exists(path))
        {
            Consts.HardWareInfo hardInfo = new Consts.HardWareInfo();
            WriteHardInfo(hardInfo);
            return hardInfo;
        }
        return JsonUtility.FromJson<Consts.HardWareInfo>(File.ReadAllText(path));
    }

    public void WriteHardInfo(Consts.HardWareInfo hardInfo)
    {
        File.WriteAllText(GetPath(HARDINFO_FILE), JsonUtility.ToJson(hardInfo));
    }

    /// <summary>
    /// A shipped run for the stage, "Json/recordData/{stage}_{index}": index MetaInfo.multiGhostIndex,
    /// or when that is -1 a random one of the indexes 0, 1, 2.. that exist. An empty record when
    /// there is none.
    /// </summary>
    public Consts.RecordCar ReadRecordCar(int stage)
    {
        int index = Consts.MetaInfo.multiGhostIndex;
        if (index == -1)
        {
            int count = 0;
            while (LoadRecordText(stage, count) != null)
            {
                count++;
            }
            if (count == 0)
            {
                return new Consts.RecordCar();
            }
            index = UnityEngine.Random.Range(0, count);
        }

        TextAsset textAsset = LoadRecordText(stage, index);
        if (textAsset == null)
        {
            return new Consts.RecordCar();
        }
        return JsonUtility.FromJson<Consts.RecordCar>(textAsset.text);
    }

    private TextAsset LoadRecordText(int stage, int index)
    {
        return Resources.Load<TextAsset>("Json/recordData/" + stage + "_" + index);
    }

    /// <summary>
    /// Keeps a run recorded with MetaInfo.debugRecord as recordData/{stage}_{n}.json, n the first
    /// free number, the name the shipped records use.
    /// </summary>
    public void WriteRecordCar(Consts.RecordCar recordCar, int stage)
    {
        string folder = GetPath(RECORD_FOLDER);
        Directory.CreateDirectory(folder);

        int index = 0;
        while (File.Exists(Path.Combine(folder, stage + "_" + index + ".json")))
        {
            index++;
        }
        string path = Path.Combine(folder, stage + "_" + index + ".json");
        File.WriteAllText(path, JsonUtility.ToJson(recordCar));
        Debug.Log("WriteRecordCar : " + path);
    }
}
