using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by path. Loading the game scene also starts the requested stage on its GameScene.
/// </summary>
public class SceneLoader : MonoSingleton<SceneLoader>
{
    private string _loadingPath = null;
    private int _stageNumber;
    private GameMode _gameMode;
    private Dictionary<string, object> _options;

    protected override void Initialize()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// isFullAds is MainManager.SetFullAds's answer: a full-screen ad was just requested. The ad is
    /// the platform's; the load goes on the same either way.
    /// </summary>
    public void SceneLoad(string path, int stageNumber = 0, GameMode mode = GameMode.GM_STAGE, bool isFullAds = false, Dictionary<string, object> options = null)
    {
        _loadingPath = path;
        _stageNumber = stageNumber;
        _gameMode = mode;
        _options = options;

        SceneManager.LoadScene(path);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (_loadingPath == null)
        {
            return;
        }
        string path = _loadingPath;
        _loadingPath = null;

        if (path == GameScene.GetScenePath())
        {
            StartCoroutine(StartStage(_gameMode, _stageNumber, _options));
        }
    }

    // Waits one frame so the new scene's objects have run Start before the stage is built.
    private IEnumerator StartStage(GameMode mode, int stageNumber, Dictionary<string, object> options)
    {
        yield return null;

        GameScene gameScene = FindObjectOfType<GameScene>();
        gameScene.StartCoroutine(gameScene.SetStage(mode, stageNumber, options));
    }
}
