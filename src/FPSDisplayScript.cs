using UnityEngine;

/// <summary>
/// Logs the frames per second once a second while MetaInfo.debugFrame is on.
/// </summary>
public class FPSDisplayScript : MonoSingleton<FPSDisplayScript>
{
    private int _frameCount = 0;
    private float _elapsedTime = 0f;

    public void Start()
    {
        _frameCount = 0;
        _elapsedTime = 0f;
    }

    void Update()
    {
        if (!Consts.MetaInfo.debugFrame)
        {
            return;
        }

        _frameCount++;
        _elapsedTime += Time.unscaledDeltaTime;
        if (_elapsedTime >= 1f)
        {
            Debug.Log("FPS : " + (_frameCount / _elapsedTime).ToString("F1"));
            _frameCount = 0;
            _elapsedTime = 0f;
        }
    }
}
